namespace TelraTia.BelnoTra
{
    /// <summary>
    /// Marks a component as a part of the BelnoTra UI.
    /// </summary>
    public interface IBUIElement
    {
    }
}
