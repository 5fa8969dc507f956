/*
 * Builds the content of a dialog that shows an example facility layout. The constructor reads the
 * shared custom settings once and picks one of two pairs: the communal shower and locker room
 * picture with its two-compartment description, or the bathroom-only picture with its
 * one-compartment description. Both results go into get-only properties, so they stay fixed even
 * if the setting changes while the dialog is open.
 */
using Business.Services;
using ModalDialog;
using Resources.Helpers;
using System;
using System.Windows.Media.Imaging;

namespace Interface.ViewModels
{
    public class ExampleFacilityLayoutDialogViewModel : DialogViewModelBase
    {

        private readonly CustomSettingsService _customSettingsService;

        public IModalDialog ModalDialog { get; set; }

        public ExampleFacilityLayoutDialogViewModel()
        {
            // Taken from the shared ServiceManager instance, so the setting read below comes from
            // the same store other users of that instance see.
            _customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
            
            var showerImage = "/DravaTro;component/Images/FacilityLayouts/CommunalShowerAndBathroom.png";
            var bathroomImage = "/DravaTro;component/Images/FacilityLayouts/CommunalBathroom.png";

            string imageSource;
            string imageIntroText;

            // Evaluated once here; the chosen image and text stay fixed for this view model's
            // lifetime.
            if (HasCommunalShower)
            {
                imageSource = showerImage;
                imageIntroText = 
                    "The image below shows an example shower and locker room facility. " +
                    "The left side of the image shows the facility floor plan in purple, " +
                    "and the right side shows how the facility is conceptualized within the two-compartment shower and locker room model. " +
                    "The shower compartment, shown in green, includes all showers in the facility and any space connecting them. " +
                    "The locker room and bathroom compartment, shown in yellow, includes all space associated with the facility’s locker room, toilets, bathroom sinks, and connecting areas.";
            }
            else
            {
                imageSource = bathroomImage;
                imageIntroText =
                    "The image below shows an example bathroom facility. " +
                    "The left side of the image shows the facility floor plan in purple, " +
                    "and the right side shows how the facility is conceptualized within the one-compartment bathroom model. " +
                    "The bathroom compartment, shown in yellow, includes all space associated with the facility's toilets, bathroom sinks, and connecting areas.";
            }

            // The "/…;component/…" form is a WPF pack URI pointing at an image compiled into an
            // assembly as a resource.
            ExampleFacilityLayoutImageSource = new BitmapImage(new Uri(imageSource, UriKind.Relative));
            ExampleFacilityLayoutIntroText = imageIntroText;
        }

        public bool HasCommunalShower
        {
            get
            {
                // The stored setting means bathroom only, so it is negated: true in the setting
                // gives no communal shower.
                return !_customSettingsService.GetCustomSetting<bool>("CsbSimulation.IsFacilityTypeBathroomOnly");
            }
        }

        public BitmapImage ExampleFacilityLayoutImageSource { get; }
        public string ExampleFacilityLayoutIntroText { get; }

    }
}
