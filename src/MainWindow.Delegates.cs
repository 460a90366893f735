/*
 * Adds to the main form a private delegate type for void methods taking a string, a 32-bit count
 * and a flag.
 */
using System;
using System.Drawing.Printing;
using System.Numerics;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace MagnetometerViewer
{
    public partial class MainWindow : Form
    {
        private delegate void ObjectDelegate(string DLinfo, Int32 DLsamples, bool updateplot);
    }
}
