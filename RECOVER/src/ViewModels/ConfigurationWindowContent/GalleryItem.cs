/*
 * Value-type pair of an image's display name and its file path.
 */
namespace RECOVER.ViewModels.ConfigurationWindowContent
{
    public struct GalleryItem
    {
        #region Properties

        public string ImageName { get; set; }

        public string ImagePath { get; set; }

        #endregion Properties
    }
}
