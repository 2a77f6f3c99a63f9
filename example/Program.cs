using System;
using System.Windows.Forms;

using Marshal.Repository.Ctrl;

namespace Marshal.Repository.Admin
{
    /// <summary>
    /// An example host: one window with one UCAdmin docked to fill it. The repository it shows is
    /// the one that the environment variable MARSHAL_REPOSITORY names.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Form form = new Form();
            form.Text = "Marshal Repository Admin";
            form.Size = new System.Drawing.Size(800, 500);
            UCAdmin admin = new UCAdmin();
            admin.Dock = DockStyle.Fill;
            form.Controls.Add(admin);
            Application.Run(form);
        }
    }
}
