/*
 * A ToolStrip that takes its images from the registered icon service: it starts with the small
 * image list, a leading separator, no grip and system rendering, and the LargeIcons setter
 * switches between the service's large and small lists.
 */
using System.Windows.Forms;

namespace JALLELIX.Windows.Forms.Commands {
    public class CommandBar : ToolStrip {
        bool largeIcons;

        public CommandBar() {
            // Icons asks the service container on each read; when no icon service is registered
            // the image list is left unset.
            if( Icons != null ) {
                this.ImageList = Icons.SmallImages;
            }
            this.Items.Add( new ToolStripSeparator() );
            this.GripStyle = ToolStripGripStyle.Hidden;
            this.RenderMode = ToolStripRenderMode.System;
        }

        protected static IResourceService Resources {
            get { return ServiceContainer.Get<IResourceService>(); }
        }

        protected static IIconService Icons {
            get { return ServiceContainer.Get<IIconService>(); }
        }

        public bool LargeIcons {
            get { return largeIcons; }
            set {
                largeIcons = value;
                OnUseLargeIcons();
            }
        }

        void OnUseLargeIcons() {
            if( Icons != null ) {
                if( largeIcons ) {
                    this.ImageList = Icons.LargeImages;
                } else {
                    this.ImageList = Icons.SmallImages;
                }
            }
        }
    }
}
