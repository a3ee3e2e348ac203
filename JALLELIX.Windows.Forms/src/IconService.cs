/*
 * Serves icons from the resource service as positions in two image lists, 16×16 and 32×32, which
 * are kept in step so one index names the same icon in both. GetImageIndex returns a cached index
 * or calls ResolveIcon. ResolveIcon loads the icon, adds a resized copy to each list and records
 * the new index. A null or empty key, or a key with no icon, yields -1.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace JALLELIX.Windows.Forms
{
    /// <summary>
    /// Serves through the service site interface a shared image list for icons.
    /// </summary>
	class IconService : IIconService, IService
    {
        private ImageList smallImages;
        private ImageList largeImages;
        /// <summary>
        /// Maps a resource key to its position, which is the same in both image lists.
        /// </summary>
        private Dictionary<string,int> indices = new Dictionary<string,int>();
        private IResourceService resourceService;

        private IconService()
        {
            smallImages = new ImageList();
            smallImages.ColorDepth = ColorDepth.Depth32Bit;
            smallImages.TransparentColor = System.Drawing.Color.Transparent;
            // Both lists share 32-bit colour and a transparent key colour and differ only in image
            // size: 16 here, 32 below.
            smallImages.ImageSize = new Size(16, 16);

            largeImages = new ImageList();
            largeImages.ColorDepth = ColorDepth.Depth32Bit;
            largeImages.TransparentColor = System.Drawing.Color.Transparent;
            largeImages.ImageSize = new Size(32, 32);
        }
   
        public ImageList SmallImages
        {
            get
            {
                return this.smallImages;
            }
        }

        public ImageList LargeImages
        {
            get
            {
                return this.largeImages;
            }
        }

        public int GetImageIndex(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return -1;
            }

            // The lock covers both the lookup and ResolveIcon, so two threads asking for the same
            // new key cannot both add it.
            lock (indices)
            {
                int result = -1;
                if (indices.TryGetValue(key, out result))
                {
                    return result;
                }

                // A key with no icon is not cached, so it is looked up in the resource service
                // again on every call.
                return ResolveIcon(key);
            }
        }

        public IResourceService ResourceService
        {
            get
            {
                // Fetched from ServiceContainer on first use and kept; a null result is fetched
                // again next time.
                if (this.resourceService == null)
                {
                    this.resourceService = ServiceContainer.Get<IResourceService>();
                }
                return this.resourceService;
            }
        }

        private int ResolveIcon(string key)
        {
			Icon icon = (Icon)this.ResourceService.GetObject(key);
            int result = -1;

            if (icon != null)
            {
                // Each list gets its own copy sized to its image size, added in the same order, so
                // the two counts stay equal.
                smallImages.Images.Add(new Icon(icon, smallImages.ImageSize));
                largeImages.Images.Add(new Icon(icon, largeImages.ImageSize));
                // With two icons already resolved, the new one gets index 2 in both lists.
                result = smallImages.Images.Count - 1;
                indices.Add(key, result);
            }
            return result;
        }
    }
}
