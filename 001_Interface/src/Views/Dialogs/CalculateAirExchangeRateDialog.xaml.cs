/*
 * Modal dialog content for calculating an air exchange rate. Its bindings resolve against the view
 * model handed to the constructor.
 */
using System.Windows.Controls;
using ModalDialog;
using Interface.ViewModels;

namespace Interface.Views.Dialogs
{

	public partial class CalculateAirExchangeRateDialog : UserControl, IModalDialogContent
	{
		/// <summary>
		/// Settable member required by IModalDialogContent.
		/// </summary>
		public IModalDialog ModalDialog { get; set; }

        public CalculateAirExchangeRateDialog(CalculateAirExchangeRateDialogViewModel calculateAirExchangeRateDialogViewModel)
		{
			this.InitializeComponent();
            this.DataContext = calculateAirExchangeRateDialogViewModel;
		}				
	}
}
