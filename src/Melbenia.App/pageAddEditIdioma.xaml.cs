/*
 * A Xamarin.Forms page for adding or editing one Idioma in the shared Data.Idiomas collection,
 * saving the whole list through CrudService.SaveList with Data.SaveIdiomas for the current
 * app.sede and app.idCV. The constructor chooses edit or add mode. OnAppearing then runs InitItem
 * to reload the item, bind the form and fill both pickers. _itemOriginal holds a snapshot that
 * cancel and back copy into _item. Save and delete change the collection before saving; a negative
 * save result undoes the change and shows an error, and any other result pops the page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using Melbenia.App.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageAddEditIdioma : ContentPage
    {
        /// <summary>
        /// Both tab icon properties return the same edit icon.
        /// </summary>
        public string TabIcon
        {
            get { return AppResources.iconEdit; }
        }

        public string SelectedTabIcon
        {
            get { return AppResources.iconEdit; }
        }

        private App app = Application.Current as App;
        private Idioma _item = new Idioma();
        /// <summary>
        /// Snapshot of the item as loaded. In add mode it stays a blank Idioma.
        /// </summary>
        private Idioma _itemOriginal = new Idioma();
        private Idioma _itemEdited = new Idioma();
        private Idioma _itemDeleted = new Idioma();

        public pageAddEditIdioma(Idioma item)
        {
            InitializeComponent();
            // Edit mode applies only when the passed item has a non-empty idioma. _item is then
            // built from the list entry that matches by codigo, not from the passed object.
            if (item != null && !string.IsNullOrEmpty(item.idioma))
            {
                Title = Resources_Idiomas.titleEditIdioma.ToLower();
                _item = new Idioma(CrudService<Idioma, ObservableCollection<Idioma>>.GetItemFromListByCodigo(item, Data.Idiomas));
                PropertyCopier<Idioma, Idioma>.Copy(_item, _itemOriginal);
                return;
            }
            Title = Resources_Idiomas.titleAddIdioma.ToLower();
            _item = new Idioma();
            // Add mode takes the next codigo from Data.Idiomas, so the saved item will not reuse
            // an existing code.
            _item.codigo = CrudService<Idioma, ObservableCollection<Idioma>>.GetNextIdCodigo(Data.Idiomas);
        }

        private void InitItem()
        {
            // InitItem makes the same mode choice again on every appearance, based on the current
            // _item.
            if (_item != null && !string.IsNullOrEmpty(_item.idioma))
            {
                _item = new Idioma(CrudService<Idioma, ObservableCollection<Idioma>>.GetItemFromListByCodigo(_item, Data.Idiomas));
                PropertyCopier<Idioma, Idioma>.Copy(_item, _itemOriginal);
            }
            else
            {
                _item = new Idioma();
                _item.codigo = CrudService<Idioma, ObservableCollection<Idioma>>.GetNextIdCodigo(Data.Idiomas);
            }
            _itemEdited = null;
            _itemDeleted = null;
            _item.unSavedChanges = false;
            pickerNiveles.ItemsSource = Data.NivelesIdiomas;
            // The page binds to itself for the tab icons, and stackForm binds to _item. The picker
            // list is built after _item is settled because it depends on _item.idioma.
            BindingContext = this;
            pickerIdiomas.ItemsSource = AddUniqueIdiomasToPicker();
            stackForm.BindingContext = _item;
        }

        private async void Cancel(object sender, EventArgs e)
        {
            if (await DisplayAlert(AppResources.msgCancelar.ToLower(), AppResources.msgSalirsinGuardar.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()))
            {
                _itemEdited = null;
                _itemDeleted = null;
                // Restores the snapshot into _item before leaving.
                PropertyCopier<Idioma, Idioma>.Copy(_itemOriginal, _item);
                await Navigation.PopAsync();
            }
        }

        private async void EditItemSaveToCollection(object sender, EventArgs e)
        {
            stackForm.IsVisible = false;
            IsBusy = true;
            // If validation returns any errors, they are shown and the page stays open; nothing is
            // written.
            _item.listaErrores = ValidateObject<Idioma>.Validate(_item);
            if (_item.listaErrores.Count == 0)
            {
                // Removes the entry with the same codigo before adding _item, so an edit replaces
                // the entry instead of duplicating it.
                Idioma oldItem = CrudService<Idioma, ObservableCollection<Idioma>>.GetItemFromListByCodigo(_item, Data.Idiomas);
                if (oldItem != null)
                {
                    Data.Idiomas.Remove(oldItem);
                }
                Data.Idiomas.Add(_item);
                // A negative result means the save failed. _item is removed, and the original is
                // re-added only when it had an idioma, which is edit mode.
                if (await CrudService<Idioma, ObservableCollection<Idioma>>.SaveList(_item, Data.Idiomas, Data.SaveIdiomas(app.sede, app.idCV)) < 0)
                {
                    Data.Idiomas.Remove(_item);
                    if (_itemOriginal != null && !string.IsNullOrEmpty(_itemOriginal.idioma))
                    {
                        Data.Idiomas.Add(_itemOriginal);
                    }
                    await CrudService<Idioma, ObservableCollection<Idioma>>.SaveListError(AppResources.msgErrorGeneralIdioma);
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
            else
            {
                await CrudService<Idioma, ObservableCollection<Idioma>>.ShowErrorFromValidate(_item.listaErrores);
            }
            // The form is shown again on every path, including after the page has popped.
            IsBusy = false;
            stackForm.IsVisible = true;
        }

        protected override bool OnBackButtonPressed()
        {
            PropertyCopier<Idioma, Idioma>.Copy(_itemOriginal, _item);
            _itemEdited = null;
            _itemDeleted = null;
            return base.OnBackButtonPressed();
        }

        public async void DeleteFromButton(object sender, EventArgs e)
        {
            // The sender must be a Button whose CommandParameter is an Idioma; otherwise the cast
            // throws.
            Idioma item = (Idioma)(sender as Button).CommandParameter;
            // Only an item already in the list is deleted. An unsaved new item instead asks
            // whether to leave.
            if (CrudService<Idioma, ObservableCollection<Idioma>>.GetItemFromListByCodigo(item, Data.Idiomas) != null)
            {
                Delete(item);
            }
            else if (await DisplayAlert(AppResources.msgCancelar.ToLower(), AppResources.msgSalirsinGuardar.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()))
            {
                _itemEdited = null;
                _itemDeleted = null;
                await Navigation.PopAsync();
            }
        }

        public async void Delete(Idioma item)
        {
            stackForm.IsVisible = false;
            IsBusy = true;
            await CrudService<Idioma, ObservableCollection<Idioma>>.DeleteItemFromList(item, Data.Idiomas, "idioma");
            // If saving after the removal fails, the item is appended back to the end of the list,
            // not to its old position.
            if (await CrudService<Idioma, ObservableCollection<Idioma>>.SaveList(item, Data.Idiomas, Data.SaveIdiomas(app.sede, app.idCV)) < 0)
            {
                Data.Idiomas.Add(item);
                await CrudService<Idioma, ObservableCollection<Idioma>>.SaveListError(AppResources.msgErrorGeneralIdioma);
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

        private ObservableCollection<string> AddUniqueIdiomasToPicker()
        {
            // Starts from all available languages and drops those already used, then adds back the
            // current item's language so it stays selectable. Example: available {en, es, fr},
            // used {es, fr}, editing fr gives {en, fr}, sorted.
            ObservableCollection<string> listaIdiomas = new ObservableCollection<string>(Data.idiomasDisponibles);
            foreach (Idioma item in Data.Idiomas)
            {
                listaIdiomas.Remove(item.idioma);
            }
            if (!string.IsNullOrEmpty(_item.idioma))
            {
                listaIdiomas.Add(_item.idioma);
            }
            listaIdiomas = new ObservableCollection<string>(listaIdiomas.OrderBy(i => i));
            return listaIdiomas;
        }
    }
}
