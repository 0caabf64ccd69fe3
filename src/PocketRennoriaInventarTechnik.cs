using System.Drawing;
using System.Windows.Forms;

namespace PocketRennoriaInventar
{
    public static class PocketRennoriaInventarTechnik
    {
        /// <summary>The program's settings, loaded by fMain at start.</summary>
        public static PocketRennoriaInventarTechnikSettings Settings;

        /// <summary>Fits the form to the screen's working area.</summary>
        public static void SetFormSize(Form form)
        {
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            form.Location = area.Location;
            form.Size = area.Size;
        }
    }
}
