/*
 * Supplies the four example water-use pattern images for a dialog: constant use, and one, two or
 * three peak periods. Each image is loaded once in the constructor from a relative pack URI and
 * exposed through a get-only property. ModalDialog is left for the owner to assign.
 */
using Resources.Helpers;
using ModalDialog;
using System.Windows.Media.Imaging;
using System;

namespace Interface.ViewModels
{
    public class ExampleUsagePatternsDialogViewModel : DialogViewModelBase
    {
        public IModalDialog ModalDialog { get; set; }

        public ExampleUsagePatternsDialogViewModel()
        {
            ConstantImageSource = new BitmapImage(new Uri("/DravaTro;component/Images/UsagePatterns/Constant.png", UriKind.Relative));
            OnePeakPeriodImageSource = new BitmapImage(new Uri("/DravaTro;component/Images/UsagePatterns/1Peak.png", UriKind.Relative));
            TwoPeakPeriodsImageSource = new BitmapImage(new Uri("/DravaTro;component/Images/UsagePatterns/2Peak.png", UriKind.Relative));
            ThreePeakPeriodsImageSource = new BitmapImage(new Uri("/DravaTro;component/Images/UsagePatterns/3Peak.png", UriKind.Relative));
        }

        public BitmapImage ConstantImageSource { get; }
        public BitmapImage OnePeakPeriodImageSource { get; }
        public BitmapImage TwoPeakPeriodsImageSource { get; }
        public BitmapImage ThreePeakPeriodsImageSource { get; }
    }
}
