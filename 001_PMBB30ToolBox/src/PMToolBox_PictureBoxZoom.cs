/*
 * Declares an empty internal class holding only a null components field.
 */
namespace PMBB30ToolBox
{
    internal class PMToolBox_PictureBoxZoom
    {
        private System.ComponentModel.IContainer components = null;

        public PMToolBox_PictureBoxZoom()
        {
        }

        private void InitializeComponent()
        {
        }
    }
}
