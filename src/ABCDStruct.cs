/// <summary>
/// Four unsigned 32-bit words held side by side as public fields.
/// </summary>
internal struct ABCDStruct
{
	public uint A;
	public uint B;
	public uint C;
	public uint D;
}
