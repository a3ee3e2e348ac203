using System.ComponentModel.Design;
using System.Drawing.Design;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Designer
{
	/// <summary>
    /// Provides access for content update to the associated provider or designer.
    /// </summary>
    /// <remarks>
    /// You can use the <see cref="IUpdateSupport"/> interface to get notified when
    /// the designed object has update.
    /// </remarks>
    public interface IUpdateSupport
    {
        /// <summary>
        /// Updates the content of this objetc.
        /// </summary>
        void UpdateContent();
    }
}
