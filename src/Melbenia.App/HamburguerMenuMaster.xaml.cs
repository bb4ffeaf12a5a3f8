using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Melbenia.App.Pages;
using Melbenia.App.Resources;
using Melbenia.App.Pages.CursosPrl;
using Melbenia.App.Pages.PlanesAcogida;
using Melbenia.App.Services;
using Melbenia.App.Utilities;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FFImageLoading;
using FFImageLoading.Transformations;

using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Diagnostics;

namespace Melbenia.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HamburguerMenuMaster : ContentPage
    {
        public ListView ListView;
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }
        readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(HamburguerMenuMaster), default(bool), BindingMode.OneWay);

        App app = Application.Current as App;

        public HamburguerMenuMaster()
        {
            InitializeComponent();
            IsBusy = false;

            var delegacion = DelegacionesBaseDatos.GetDelegacionByBaseDatos(app.sede);
            var sede = DelegacionesBaseDatos.GetSedeByDelegacion(delegacion);

            BindingContext = 
                new HamburguerMenuMasterViewModel(app.isOficinaCerrada);

            var formattedString = new FormattedString();
            formattedString.Spans.Add(new Span { Text = sede.ToLower(), FontAttributes = FontAttributes.Bold, FontSize = 18 });
            formattedString.Spans.Add(new Span { Text = "mpleo - ", FontAttributes = FontAttributes.Italic, FontSize = 18 });
            formattedString.Spans.Add(new Span { Text = delegacion.ToLower(), FontSize = 18 });
            txtDelegacion.FormattedText = formattedString;

            ListView = MenuItemsListView;

            if (!string.IsNullOrEmpty(Services.Data.datosPersonales.Foto))
            {
                PhotoImage.Source = ImageHelper.Base64ToImageSource(Services.Data.datosPersonales.Foto);
            }
            else
            {
                SetAvatarProfile();
            }
        }

        private async void OnImageTapped(object sender, EventArgs e)
        {
            try
            {
                bool cameraPermission = await PermissionRequester.Camera();
                bool storagePermission = await PermissionRequester.Storage();

                if (!cameraPermission && !storagePermission)
                {
                    throw new Exception(
                        $"No se concedieron los permisos necesarios, cameraPermission = {cameraPermission}, storagePermission = {storagePermission}");
                }

                await CrossMedia.Current.Initialize();

                var desdeCamara =  await DisplayAlert(
                    AppResources.msgEligeOrigen.ToLower(),
                    AppResources.msgFotoPerfil.ToLower(),
                    AppResources.lblDesdeCamara.ToLower(),
                    AppResources.lblDesdeGaleria.ToLower());

                MediaFile mediaFile;

                if (desdeCamara)
                {
                    mediaFile = await ImageFromCamera();
                }
                else
                {
                    mediaFile = await ImageFromGallery();
                }

                TryAttachImageToControl(mediaFile);

                if (mediaFile == null)
                {
                    throw new Exception(
                        $"No se pudo obtener la imagen en MediaFile, desdeCamara = {desdeCamara}");
                }

                using var st = mediaFile.GetStreamWithImageRotatedForExternalStorage();
                var b64 = string.Empty;
                if (st.Length <= 0)
                {
                    throw new Exception("No se pudo obtener el stream desde MediaFile");
                }

                b64 = ImageHelper.ConvertStreamToBase64(st);

                if (string.IsNullOrEmpty(b64))
                {
                    throw new Exception("No se pudo convetir el stream a base64");
                }

                await UploadPhoto(b64);
                mediaFile.TryDispose();
            }
            catch (Exception ex)
            {
#if DEBUG
                Debug.WriteLine("HAMBURGUERMENUMASTER: " + ex.Message);
#endif
                await DisplayAlert(
                    AppResources.msgError,
                    Resources_DatosPersonales.msgErrorGeneralGuardandoFoto + Environment.NewLine + AppResources.msgTryAgainLater,
                    AppResources.msgVale);
            }
        }

        private void TryAttachImageToControl(MediaFile mediaFile)
        {
            if (mediaFile != null)
            {
                PhotoImage.Source = ImageSource.FromFile(mediaFile.Path);
            }
        }

        private async Task UploadPhoto(string base64Image)
        {
            if (!string.IsNullOrEmpty(base64Image))
            {
                var fotoAnterior = Services.Data.datosPersonales.Foto;
                Services.Data.datosPersonales.Foto = base64Image;

                stackImage.IsVisible = false;
                stackIndicator.IsVisible = true;
               
                int result = await Services.Data.SaveDatosPersonales(app.sede);
                if (result < 0)
                {
                    Services.Data.datosPersonales.Foto = fotoAnterior;
                    if (!string.IsNullOrEmpty(fotoAnterior))
                        PhotoImage.Source = ImageHelper.Base64ToImageSource(fotoAnterior);
                    else
                        SetAvatarProfile();
                    stackIndicator.IsVisible = false;
                    stackImage.IsVisible = true;
                    await DisplayAlert(
                            AppResources.msgError,
                            Resources_DatosPersonales.msgErrorGeneralGuardandoFoto + Environment.NewLine + AppResources.msgTryAgainLater,
                            AppResources.msgVale);
                }
                else
                {
                    stackIndicator.IsVisible = false;
                    stackImage.IsVisible = true;
                }              
            }
        }

        private async Task<MediaFile> ImageFromCamera()
        {
            try
            {
                var mediaOptions = new StoreCameraMediaOptions
                {
                    Directory = "FotosCV",
                    Name = "test.jpg",
                    SaveMetaData = false,
                    RotateImage = true,
                    PhotoSize = PhotoSize.Small
                };

                return await CrossMedia.Current.TakePhotoAsync(mediaOptions);
            }
            catch (Exception ex)
            {
#if DEBUG
                Debug.WriteLine("HAMBURGUERMENUMASTER: " + ex.Message);
#endif
                return null;
            }
        }

        private async Task<MediaFile> ImageFromGallery()
        {
            try
            {
                var pickMediaOptions = new PickMediaOptions
                {
                    PhotoSize = PhotoSize.Small,
                    CompressionQuality = 70
                };

                return await CrossMedia.Current.PickPhotoAsync(pickMediaOptions);
            }
            catch (Exception ex)
            {
#if DEBUG
                Debug.WriteLine("HAMBURGUERMENUMASTER: " + ex.Message);
#endif
                return null;
            }
        }

        void SetAvatarProfile()
        {
            if ( Services.Data.datosPersonales.sexo.ToUpper().Equals("MUJER") )
            {
                PhotoImage.Source = "avatarMujer.png";
            }
            else
            {
                PhotoImage.Source = "avatarHombre.png";
            }
        }

        public class HamburguerMenuMasterViewModel
        {
            public ObservableCollection<HamburguerMenuMenuItem> MenuItems { get; set; }

            public HamburguerMenuMasterViewModel(bool isOficinaCerrada)
            {
                if (isOficinaCerrada)
                {
                    MenuItems = new ObservableCollection<HamburguerMenuMenuItem>(new[]
                    {
                        new HamburguerMenuMenuItem { Id = 5, IconText= "\uF15B", Title = Resources_Contratos.titleContratos.ToLower(), TargetType = typeof(pageContratos)},
                        new HamburguerMenuMenuItem { Id = 6, IconText= "\uF571", Title = AppResources.titleNominasIrpf.ToLower(), TargetType = typeof(pageNominasIrpf)},
                        new HamburguerMenuMenuItem { Id = 99, IconText= "\uF013", Title = Resources_Configuracion.titleConfiguracion.ToLower(), TargetType = typeof(pageConfiguracion)},
                        new HamburguerMenuMenuItem { Id = 100, IconText= "\uF2F5", Title = Resources_Logout.titleLogout.ToLower()}
                    });
                }
                else
                {
                    MenuItems = new ObservableCollection<HamburguerMenuMenuItem>(new[]
                    {
                        new HamburguerMenuMenuItem { Id = 12, IconText= "\uF14A", Title = "disponibilidad", TargetType = typeof(pageDisponibilidad)},
                        new HamburguerMenuMenuItem { Id = 0, BadgeNumber = "1", IconText= "\uF007", Title = AppResources.titleDatosPersonales.ToLower(), TargetType = typeof(pageDatosPersonales)},
                        new HamburguerMenuMenuItem { Id = 1, IconText= "\uF19D", Title = AppResources.titleFormacion.ToLower(), TargetType = typeof(pageFormacion)},
                        new HamburguerMenuMenuItem { Id = 2, IconText= "\uF1DA", Title = AppResources.titleExperiencia.ToLower(), TargetType = typeof(pageExperiencia)},
                        new HamburguerMenuMenuItem { Id = 3, IconText= "\uF02D", Title = Resources_CursosPrl.title.ToLower(), TargetType = typeof(pageCursosPrl)},
                        new HamburguerMenuMenuItem { Id = 4, IconText= "\uF0B1", Title = Resources_Ofertas.titleOfertas.ToLower(), TargetType = typeof(pageOfertas)},
                        new HamburguerMenuMenuItem { Id = 5, IconText= "\uF15B", Title = Resources_Contratos.titleContratos.ToLower(), TargetType = typeof(pageContratos)},
                        new HamburguerMenuMenuItem { Id = 6, IconText= "\uF571", Title = AppResources.titleNominasIrpf.ToLower(), TargetType = typeof(pageNominasIrpf)},
                        new HamburguerMenuMenuItem { Id = 16, IconText= "\uF044", Title = "llamamiento", TargetType = typeof(pageLlamamiento)},
                        new HamburguerMenuMenuItem { Id = 8, IconText= "\uF04B", Title = Resources_PlanesAcogida.titlePlanesAcogida.ToLower(), TargetType = typeof(pagePlanesAcogida)},
                        new HamburguerMenuMenuItem { Id = 9, IconText= "\uF15C", Title = Resources_JustificanteDemandaEmpleo.title.ToLower(), TargetType = typeof(pageJustificanteDemandaEmpleo)},
                        new HamburguerMenuMenuItem { Id = 10, IconText= "\uF0FE", Title = Resources_Mutuas.titleSaludLaboral.ToLower(), TargetType = typeof(pageMutuas)},
                        new HamburguerMenuMenuItem { Id = 11, IconText= "\uF274", Title = Resources_PartesHoras.titlePartesHoras.ToLower(), TargetType = typeof(pagePartesHoras)},
                        new HamburguerMenuMenuItem { Id = 15, IconText= "\uF472", Title = Resources_Acreditaciones_Profesionales.title.ToLower(), TargetType = typeof(pageAcreditacionesProfesionales)},
                        new HamburguerMenuMenuItem { Id = 99, IconText= "\uF013", Title = Resources_Configuracion.titleConfiguracion.ToLower(), TargetType = typeof(pageConfiguracion)},
                        new HamburguerMenuMenuItem { Id = 100, IconText= "\uF2F5", Title = Resources_Logout.titleLogout.ToLower()}
                    });

                    PlanesAcogidaMenuItemAddRemove();
                }
            }

            public void PlanesAcogidaMenuItemAddRemove()
            {
                if (!Data.datosPersonales.showPlanesAcogida)
                {
                    var itemToRemove = MenuItems.FirstOrDefault(x => x.Id == 8);
                    MenuItems.Remove(itemToRemove);
                }
            }
        }
    }
}
