/*
 * Chooses and loads a house layout picture from stored house settings when the dialog is created.
 * It turns the clothes washer location and, per bathroom, the combined bathtub-and-shower and
 * exhaust fan flags into letter codes. These codes are joined into a file name under
 * Images/HouseLayouts in the DravaTro assembly. The image is fixed at construction and never
 * rebuilt.
 */
using Business.Services;
using ModalDialog;
using System;
using System.Windows.Media.Imaging;

namespace Interface.ViewModels
{
    public class HouseLayoutDialogViewModel : DialogViewModelBase
    {
        #region Fields

        private readonly CustomSettingsService _customSettingsService;

        #endregion

        #region Constructors

        public HouseLayoutDialogViewModel()
        {
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;

            // An unrecognized or missing location leaves this empty, so the name then begins "c-".
            string clothesWasher = "";
            switch (_customSettingsService.GetCustomSetting<string>("HouseInformation.ClothesWasherLocation"))
            {
                case "MAINHOUSE": clothesWasher = "m"; break;
                case "BATHROOM1": clothesWasher = "1"; break;
                case "BATHROOM2": clothesWasher = "2"; break;
            }

            // The trailing argument 0 picks the first bathroom's setting. The `is true` test
            // treats null the same as false.
            string bathroom1 = (_customSettingsService.GetCustomSetting<bool?>("HouseInformation.BathtubAndShowerCombined", 0) is true) ? "s" : "b";
            string exhaustFan1 = (_customSettingsService.GetCustomSetting<bool?>("HouseInformation.ExhaustFanInBathroom", 0) is true) ? "b" : "s";

            string baseName;
            // Only exactly 1 gives the one-bathroom name; any other count, including 0, builds the
            // two-bathroom name from the index 1 settings. For example, washer "BATHROOM1",
            // combined true and fan false give "c1-b1s-e1s".
            if (_customSettingsService.GetCustomSetting<int>("HouseInformation.NumberOfBathroomsWithShowers") == 1)
            {
                baseName = $"c{clothesWasher}-b1{bathroom1}-e1{exhaustFan1}";
            }
            else
            {
                string bathroom2 = (_customSettingsService.GetCustomSetting<bool?>("HouseInformation.BathtubAndShowerCombined", 1) is true) ? "s" : "b";
                string exhaustFan2 = (_customSettingsService.GetCustomSetting<bool?>("HouseInformation.ExhaustFanInBathroom", 1) is true) ? "b" : "s";
                baseName = $"c{clothesWasher}-b1{bathroom1}-e1{exhaustFan1}-b2{bathroom2}-e2{exhaustFan2}";
            }

            // A relative pack-style path that points into the DravaTro assembly's resources rather
            // than to a file on disk.
            string resourcePath = $"/DravaTro;component/Images/HouseLayouts/{baseName}.png";
            ImageSource = new BitmapImage(new Uri(resourcePath, UriKind.Relative));
        }

        #endregion

        #region Properties

        public IModalDialog ModalDialog { get; set; }

        public BitmapImage ImageSource { get; }

        #endregion
    }
}
