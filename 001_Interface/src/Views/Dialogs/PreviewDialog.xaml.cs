/*
 * Wraps a FlowDocument for a modal dialog, letting a caller-supplied callback fill it and
 * adjusting its display on the first load only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ModalDialog;
using Application = System.Windows.Application;
using FlowDocument = System.Windows.Documents.FlowDocument;

namespace Interface.Views.Dialogs
{
    public partial class PreviewDialog : UserControl, IModalDialogContent
    {
        public IModalDialog ModalDialog { get; set; }
        /// <summary>
        /// Loaded can fire again when the control re-enters the visual tree, so this flag keeps the
        /// adjustment from repeating.
        /// </summary>
        private bool hasLoaded = false;

        public PreviewDialog(Action<FlowDocument> getFlowDocument)
        {
            this.InitializeComponent();
            // InitializeComponent assigns PreviewContent, so the callback must run after it.
            getFlowDocument(this.PreviewContent);
        }

        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!hasLoaded)
            {
                Interface.Helpers.XamlFixer.AdjustDisplayedXaml(PreviewContent);
                hasLoaded = true;
            }
        }
    }
}
