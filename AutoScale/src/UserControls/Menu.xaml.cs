/*
 * A menu panel whose text items each open a new modal settings dialog and whose exit image ends
 * the application. It also raises its own enter and leave events when the mouse crosses its body,
 * passing itself to subscribers.
 */
using AutoScale.Forms;
using System;
using System.Windows;
using System.Windows.Controls; 
using System.Windows.Input; 

namespace AutoScale.UserControls
{
    public partial class Menu : UserControl
    {
        public Menu()
        {
            InitializeComponent();

        }

        private void tbPNandBuket_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            frm_MaterialAndBucket fmb = new frm_MaterialAndBucket();
            // ShowDialog blocks this handler until the dialog closes.
            fmb.ShowDialog();
        }

        private void tbFormula_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            frm_Formula frm = new frm_Formula();
            frm.ShowDialog();
        }

        private void tbSysParaConf_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            frm_SystemConfig frm = new frm_SystemConfig();
            frm.ShowDialog();
        }

        /// <summary>
        /// The obj argument is the Menu that raised the event.
        /// </summary>
        public delegate void MenuMouseEventArgs(Object obj);
        public event MenuMouseEventArgs MenuMouseEnter;
        public event MenuMouseEventArgs MenuMouseLeave;

        private void LayoutBody_MouseLeave(object sender, MouseEventArgs e)
        {
            // The null check skips the call when nothing has subscribed.
            if (MenuMouseLeave != null)
            {
                MenuMouseLeave(this);
            }
        }

        private void LayoutBody_MouseEnter(object sender, MouseEventArgs e)
        {
            if (MenuMouseEnter != null)
            {
                MenuMouseEnter(this);
            }
        }

        private void ImgExit_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Shuts down straight away, with no confirmation.
            Application.Current.Shutdown();
        }
    }
}
