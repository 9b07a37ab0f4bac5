/*
 * A hand-entry barcode window. Typed text is trimmed and upper-cased as it changes. An "Enter"
 * command passes a non-empty value to the manualBarcodeComplete callback and selects it, so the
 * next entry replaces it. "F8" closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AutoScale
{
    public partial class ManualBarcode : Window
    {
        public ManualBarcodeComplete manualBarcodeComplete;

        public delegate void ManualBarcodeComplete(string s);

        public ManualBarcode()
        {
            InitializeComponent();
            txtBarcode.Focus();
        }

        private void SomeCommandAction(object sender, ExecutedRoutedEventArgs e)
        {
            switch (((RoutedUICommand)e.Command).Text)
            {
                case "Enter":
                    if (!String.IsNullOrEmpty(txtBarcode.Text.Trim()))
                    {
                        // When no callback is set, the null-conditional call does nothing.
                        manualBarcodeComplete?.Invoke(txtBarcode.Text.Trim().ToUpper());                        
                        txtBarcode.SelectAll();
                    }
                    break;
                case "F8":
                    Close();                  
                    break;
                }
        }
        private void txtBarcode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A trailing space is stripped at once, so only inner spaces can stay.
            txtBarcode.Text = txtBarcode.Text.Trim().ToUpper();
            // Rewriting Text moves the caret, so it is put back at the end.
            txtBarcode.SelectionStart = txtBarcode.Text.Length;
        }
    }
}
