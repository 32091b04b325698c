/*
 * Holds a form and two integer offsets, RelX and RelY, through public properties that forward to
 * private auto-properties without checks.
 */
namespace Fenrizo.Base.FileOperation.Model
{
    using System.Windows.Forms;

    public class ShowFormModel
    {
        public Form ShowForm { get { return _ShowForm; } set { _ShowForm = value; } }
        public int RelX { get { return _RelX; } set { _RelX = value; } }
        public int RelY { get { return _RelY; } set { _RelY = value; } }
        private Form _ShowForm { get; set; }
        private int _RelX { get; set; }
        private int _RelY { get; set; }

    }
}
