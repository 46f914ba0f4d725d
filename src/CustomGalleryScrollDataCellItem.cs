/// <summary>
/// Gallery cell item adding nothing to GalleryScrollDataCellItem.
/// </summary>
public class CustomGalleryScrollDataCellItem : GalleryScrollDataCellItem
{

}
