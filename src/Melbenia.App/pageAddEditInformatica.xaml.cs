/*
 * Adds or edits one Informatica entry in the shared Data.Informatica list and saves the whole
 * list. The constructor picks edit mode when the passed item has a non-empty aplicacion, and add
 * mode otherwise. InitItem runs again on every OnAppearing and binds the pickers and the form.
 * Saving validates the item, swaps it into the list by codigo and calls CrudService.SaveList,
 * rolling the list back on a negative result. Deleting follows the same pattern. Cancel and back
 * copy the _itemOriginal snapshot back onto _item.
 */
using Melbenia.App.CustomRenderers;
using Melbenia.App.Resources;
using Melbenia.App.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Melbenia.App.Model;
using Melbenia.App.Services;

namespace Melbenia.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageAddEditInformatica : ContentPage
    {
        public string TabIcon => AppResources.iconEdit;
        public string SelectedTabIcon => AppResources.iconEdit;

        /// <summary>
        /// Supplies sede and idCV, which are passed to Data.SaveInformatica on every save and
        /// delete.
        /// </summary>
        App app = Xamarin.Forms.Application.Current as App;
        Informatica _item = new Informatica();
        /// <summary>
        /// Filled only in edit mode. In add mode its aplicacion stays empty, so a failed save has
        /// nothing to restore.
        /// </summary>
        Informatica _itemOriginal = new Informatica();
        Informatica _itemEdited = new Informatica();
        Informatica _itemDeleted = new Informatica();

        public pageAddEditInformatica(Informatica item)
        {
            InitializeComponent();
            if (item != null && !string.IsNullOrEmpty(item.aplicacion))
            {
                Title = Resources_Informatica.titleEditInformatica.ToLower();

                // Looks up the list entry whose codigo matches the passed item, then snapshots it
                // into _itemOriginal for Cancel and back to restore.
                _item = new Informatica(CrudService<Informatica, System.Collections.ObjectModel.ObservableCollection<Informatica>>.GetItemFromListByCodigo(item, Data.Informatica));
                PropertyCopier<Informatica, Informatica>.Copy(_item, _itemOriginal);
            }
            else
            {
                Title = Resources_Informatica.titleAddInformatica.ToLower();
                _item = new Informatica();
                // A new entry takes the next codigo computed from the current list, so later
                // lookups by codigo can find it.
                _item.codigo = CrudService<Informatica, System.Collections.ObjectModel.ObservableCollection<Informatica>>.GetNextIdCodigo(Data.Informatica);
            }
        }

        /// <summary>
        /// Repeats the constructor's add/edit test using _item's current aplicacion. In edit mode,
        /// each time the page reappears the item is rebuilt from the list entry, and the form is
        /// rebound to that new object.
        /// </summary>
        void InitItem()
        {
            if (_item != null && !string.IsNullOrEmpty(_item.aplicacion))
            {
                _item = new Informatica(CrudService<Informatica, System.Collections.ObjectModel.ObservableCollection<Informatica>>.GetItemFromListByCodigo(_item, Data.Informatica));
                PropertyCopier<Informatica, Informatica>.Copy(_item, _itemOriginal);
            }
            else
            {
                _item = new Informatica();
                _item.codigo = CrudService<Informatica, System.Collections.ObjectModel.ObservableCollection<Informatica>>.GetNextIdCodigo(Data.Informatica);
            }

            _itemEdited = null;
            _itemDeleted = null;
            _item.unSavedChanges = false;

            pickerNiveles.ItemsSource = Data.NivelesInformatica;
            // The page is the binding context for its own properties. stackForm is then given
            // _item, so the form's fields bind to the entry instead.
            BindingContext = this;

            // Must run after _item is rebuilt, because the picker list includes _item's own
            // aplicacion.
            pickerAplicaciones.ItemsSource = AddUniqueAplicacionToPicker();
            pickerNiveles.ItemsSource = Data.NivelesInformatica;
            stackForm.BindingContext = _item;
        }

        private async void Cancel(object sender, System.EventArgs e)
        {
            // Values are restored and the page is popped only if the user confirms. Answering no
            // leaves all edits in place.
            if (await DisplayAlert(AppResources.msgCancelar.ToLower(), AppResources.msgSalirsinGuardar.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()))
            {
                _itemEdited = null;
                _itemDeleted = null;
                PropertyCopier<Informatica, Informatica>.Copy(_itemOriginal, _item);
                await Navigation.PopAsync();
            }
        }

        private async void EditItemSaveToCollection(object sender, System.EventArgs e)
        {
            // The form stays hidden while validation and saving run, which blocks a second tap
            // during the await.
            stackForm.IsVisible = false;
            IsBusy = true;
            _item.listaErrores = ValidateObject<Informatica>.Validate(_item);
            if (_item.listaErrores.Count == 0)
            {
                // The old entry with the same codigo is removed first, so an edit replaces it
                // instead of adding a duplicate.
                Informatica oldItem = CrudService<Informatica, System.Collections.ObjectModel.ObservableCollection<Informatica>>.GetItemFromListByCodigo(_item, Data.Informatica);
                if (oldItem != null)
                {
                    Data.Informatica.Remove(oldItem);
                }

                Data.Informatica.Add(_item);

                // A negative SaveList result means failure. The list is put back as it was: the
                // new item is removed, and the original is added back only in edit mode.
                if (await CrudService<Informatica, System.Collections.ObjectModel.ObservableCollection<Informatica>>.SaveList(_item, Data.Informatica, Data.SaveInformatica(app.sede, app.idCV)) < 0)
                {
                    Data.Informatica.Remove(_item);
                    if (_itemOriginal != null && !string.IsNullOrEmpty(_itemOriginal.aplicacion))
                    {
                        Data.Informatica.Add(_itemOriginal);
                    }
                    await CrudService<Informatica, System.Collections.ObjectModel.ObservableCollection<Informatica>>.SaveListError(AppResources.msgErrorGeneralInformatica);
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
            else
            {
                await CrudService<Informatica, System.Collections.ObjectModel.ObservableCollection<Informatica>>.ShowErrorFromValidate(_item.listaErrores);
            }
            // Runs on every path, including after PopAsync, so the form is never left hidden.
            IsBusy = false;
            stackForm.IsVisible = true;
        }

        protected override bool OnBackButtonPressed()
        {
            PropertyCopier<Informatica, Informatica>.Copy(_itemOriginal, _item);
            _itemEdited = null;
            _itemDeleted = null;

            return base.OnBackButtonPressed();
        }

        public async void DeleteFromButton(object sender, System.EventArgs e)
        {
            // The button's CommandParameter carries the bound Informatica entry.
            Informatica tappedItem = (Informatica)(sender as Button).CommandParameter;

            // An entry already in the list is deleted. An unsaved one is dropped by leaving the
            // page after confirmation.
            if (CrudService<Informatica, System.Collections.ObjectModel.ObservableCollection<Informatica>>.GetItemFromListByCodigo(tappedItem, Data.Informatica) != null)
            {
                Delete(tappedItem);
            }
            else if (await DisplayAlert(AppResources.msgCancelar.ToLower(), AppResources.msgSalirsinGuardar.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()))
            {
                _itemEdited = null;
                _itemDeleted = null;
                await Navigation.PopAsync();
            }
        }

        public async void Delete(Informatica item)
        {
            stackForm.IsVisible = false;
            IsBusy = true;
            // Removes the entry from the list. The "aplicacion" string is passed as the property
            // name.
            await CrudService<Informatica, System.Collections.ObjectModel.ObservableCollection<Informatica>>.DeleteItemFromList(item, Data.Informatica, "aplicacion");
            if (await CrudService<Informatica, System.Collections.ObjectModel.ObservableCollection<Informatica>>.SaveList(item, Data.Informatica, Data.SaveInformatica(app.sede, app.idCV)) < 0)
            {
                // Rollback adds the entry back at the end of the list, not at its old position.
                Data.Informatica.Add(item);
                await CrudService<Informatica, System.Collections.ObjectModel.ObservableCollection<Informatica>>.SaveListError(AppResources.msgErrorGeneralInformatica);
            }
            else
            {
                await Navigation.PopAsync();
            }
            IsBusy = false;
            stackForm.IsVisible = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitItem();
        }

        /// <summary>
        /// Builds the choices from Data.Aplicaciones, leaving out applications already used, but
        /// keeps the current item's own one. Example: Aplicaciones {A, B, C}, list holds A and C,
        /// editing C gives {B, C}.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<string> AddUniqueAplicacionToPicker()
        {
            System.Collections.ObjectModel.ObservableCollection<string> listaAplicaciones = new System.Collections.ObjectModel.ObservableCollection<string>(Data.Aplicaciones);

            foreach (Informatica i in Data.Informatica)
            {
                listaAplicaciones.Remove(i.aplicacion);
            }
            if (!string.IsNullOrEmpty(_item.aplicacion))
                listaAplicaciones.Add(_item.aplicacion);

            // Sorted with the default string comparer so the picker order is stable whether or not
            // the current aplicacion was added back.
            listaAplicaciones = new System.Collections.ObjectModel.ObservableCollection<string>(System.Linq.Enumerable.OrderBy(listaAplicaciones, i => i));

            return listaAplicaciones;
        }
    }
}
