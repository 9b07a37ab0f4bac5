/*
 * Holds a station name and creates a MasterMonitor for that station as soon as it is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AutoScale.Business.UControl
{
    /// <summary>
    /// 桶自动流转配方
    /// </summary>
    public partial class BarrelFormula : UserControl
    {
        public BarrelFormula()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting e.Handled to true swallows the key, and false lets it through to the text box.
        /// </summary>
        private void tbCountKeyDown(object sender, KeyEventArgs e)
        {
            TextBox Sender = sender as TextBox;
            if ( (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Decimal || e.Key.ToString() == "Tab")
            {
                if (Sender.Text.Contains(".") && e.Key == Key.Decimal)
                {
                    e.Handled = true;
                }
                else
                    e.Handled = false;                
            }
            else if (((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.OemPeriod) && e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
            {
                // The main keyboard's period follows the same one-point rule; the Shift check
                // keeps out shifted top-row keys, which type symbols.
                if (Sender.Text.Contains(".") && e.Key == Key.OemPeriod)
                {
                    e.Handled = true;
                }
                else
                    e.Handled = false;
            }
            else if (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
                if (e.Key.ToString() == "LeftCtrl" || e.Key.ToString() == "RightCtrl")//按ctrl键不弹出数字框
                    return;
                // The warning text and title are looked up by key in the control's resources.
                MessageBox.Show(this.Resources["Txt_InnerPage_ConnPointManage_TabMyConnPoint_AddMyCloudSeeNum_Prompt"].ToString(),
                    this.Resources["Txt_InnerPage_ConnPointManage_TabMyConnPoint_AddMyCloudSeeNum_PromptTitle"].ToString(),
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox sder = sender as TextBox;
            TextChange[] ch = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(ch, 0);
            // Only the first change is examined; its Offset and AddedLength locate the inserted
            // text.
            int offset = ch[0].Offset;
            // Deletions are not checked, so an emptied box is allowed.
            if (ch[0].AddedLength > 0)
            {
                double num = 0;
                // For example, typing "a" after "12" gives "12a", which fails to parse, so that
                // character is removed.
                if (!Double.TryParse(sder.Text, out num))
                {
                    sder.Text = sder.Text.Remove(offset, ch[0].AddedLength);
                    // Assigning Text moves the caret, so it is put back at the insertion point.
                    sder.Select(offset, 0);
                }
            }
        }
    }
}
