/*
 * Modal dialog for choosing how channels are matched, with its radio buttons public for callers.
 */
using System.Windows.Forms;

namespace GuideTool
{
    public partial class WndLoadModeSelector : Form
    {
        public WndLoadModeSelector()
        {
            InitializeComponent();
        }
    }
}
