/*
 * Adds or edits one Formacion record in the shared Data.Formaciones collection and saves the whole
 * list through CrudService. The constructor picks edit or add mode and keeps a snapshot in
 * _itemOriginal. OnAppearing then calls InitItem, which fills the pickers and binds the form to
 * _item. Saving validates the required fields, replaces the entry by codigo and rolls back if
 * SaveList reports failure. Cancel and back copy the snapshot into _item before leaving, and
 * Delete re-adds the record if saving the shortened list fails.
 */
using System;
using System.Collections.Generic;
using Melbenia.App.Helpers;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using Melbenia.App.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageAddEditEstudios : ContentPage, ITabPage
    {
        public string TabIcon => AppResources.iconEdit;
        public string SelectedTabIcon => AppResources.iconEdit;
        
        App app = Application.Current as App;
        public Formacion _item = new Formacion();
        Formacion _itemOriginal = new Formacion();
        Formacion _itemEdited = new Formacion();
        Formacion _itemDeleted = new Formacion();
        /// <summary>
        /// Field names handed to ValidateFromListRequired on save; any error it returns stops the
        /// list from being changed.
        /// </summary>
        List<String> isRequiredList = new List<string>() { "nivel", "centro", "titulacion", "ano", "horas" };

        public pageAddEditEstudios(Formacion item)
        {
            InitializeComponent();

            // Edit mode only when the passed item has a non-empty titulacion; a null item, or one
            // with an empty titulacion, becomes a new record with the next free codigo.
            if (item != null && !String.IsNullOrEmpty(item.titulacion))
            {
                Title = Resources_Estudios.titleEditEstudios.ToLower();
                // The record is looked up in Data.Formaciones by codigo rather than taken straight
                // from the argument.
                _item = new Formacion(Services.CrudService<Formacion, System.Collections.ObjectModel.ObservableCollection<Formacion>>.GetItemFromListByCodigo(item, Data.Formaciones));
                // Snapshot that Cancel and the back button copy into _item to undo edits made
                // through the form.
                PropertyCopier<Formacion, Formacion>.Copy(_item, _itemOriginal);
            }
            else
            {
                Title = Resources_Estudios.titleAddEstudio.ToLower();
                _item = new Formacion();
                _item.codigo = CrudService<Formacion, System.Collections.ObjectModel.ObservableCollection<Formacion>>.GetNextIdCodigo(Data.Formaciones);
            }
        }

        void InitItem()
        {
            // Because this runs on every appearance, an item that already has a titulacion is read
            // again from Data.Formaciones by codigo and snapshotted again.
            if (_item != null && !String.IsNullOrEmpty(_item.titulacion))
            {
                _item = new Formacion(Services.CrudService<Formacion, System.Collections.ObjectModel.ObservableCollection<Formacion>>.GetItemFromListByCodigo(_item, Data.Formaciones));
                PropertyCopier<Formacion, Formacion>.Copy(_item, _itemOriginal);
            }
            else
            {
                _item = new Formacion();
                _item.codigo = CrudService<Formacion, System.Collections.ObjectModel.ObservableCollection<Formacion>>.GetNextIdCodigo(Data.Formaciones);
            }
            _itemEdited = null;
            _itemDeleted = null;
            _item.unSavedChanges = false;

            pickerAnoFin.ItemsSource = Data.ListaAnosFin;
            pickerNiveles.ItemsSource = Data.NivelesFormacion;
            // The page is the context for page-level bindings, while only stackForm binds to the
            // record, so form fields write into _item.
            BindingContext = this;
            stackForm.BindingContext = _item;
        }

        async void Cancel(System.Object sender, System.EventArgs e)
        {
            if (await DisplayAlert(AppResources.msgCancelar.ToLower(), AppResources.msgSalirsinGuardar.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()))
            {
                _itemEdited = null;
                _itemDeleted = null;
                PropertyCopier<Formacion, Formacion>.Copy(_itemOriginal, _item);
                await Navigation.PopAsync();
            }
        }

        async void EditItemSaveToCollection(System.Object sender, System.EventArgs e)
        {
            // The form is hidden and IsBusy set while validating and saving; both are restored
            // after success and after failure.
            stackForm.IsVisible = false;
            IsBusy = true;

            _item.listaErrores = ValidateObject<Formacion>.ValidateFromListRequired(_item, isRequiredList);
            if (_item.listaErrores.Count == 0)
            {
                // Removing any entry with the same codigo before adding keeps one entry per
                // codigo; in add mode nothing is found and the item is simply appended.
                Formacion _checkItem = CrudService<Formacion, System.Collections.ObjectModel.ObservableCollection<Formacion>>.GetItemFromListByCodigo(_item, Data.Formaciones);
                if (_checkItem != null)
                    Data.Formaciones.Remove(_checkItem);

                Data.Formaciones.Add(_item);
                // A result below zero counts as failure: the item is taken out again and, in edit
                // mode, the snapshot is put back so the list holds the old version.
                if (await CrudService<Formacion, System.Collections.ObjectModel.ObservableCollection<Formacion>>.SaveList(_item, Data.Formaciones, Data.SaveFormaciones(app.sede, app.idCV)) < 0)
                {
                    Data.Formaciones.Remove(_item);
                    if (_itemOriginal != null && !String.IsNullOrEmpty(_itemOriginal.titulacion))
                        Data.Formaciones.Add(_itemOriginal);
            
                    await CrudService<Formacion, System.Collections.ObjectModel.ObservableCollection<Formacion>>.SaveListError(AppResources.msgErrorGeneralFormacion);

                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
            else
            {
                await CrudService<Formacion, System.Collections.ObjectModel.ObservableCollection<Formacion>>.ShowErrorFromValidate(_item.listaErrores);
            }
            IsBusy = false;
            stackForm.IsVisible = true;
        }

        protected override bool OnBackButtonPressed()
        {
            // In add mode _itemOriginal is still an empty Formacion, so this copies empty values
            // into _item.
            PropertyCopier<Formacion, Formacion>.Copy(_itemOriginal, _item);
            _itemEdited = null;
            _itemDeleted = null;
            return base.OnBackButtonPressed();
        }

        public async void DeleteFromButton(object sender, EventArgs e)
        {
            // A record not found in the list is not deleted; the user is instead asked whether to
            // leave without saving.
            Formacion item = (Formacion)(sender as Button).CommandParameter;
            if (CrudService<Formacion, System.Collections.ObjectModel.ObservableCollection<Formacion>>.GetItemFromListByCodigo(item, Data.Formaciones) != null)
            {
                Delete(item);
            }
            else
            {
                if (await DisplayAlert(AppResources.msgCancelar.ToLower(), AppResources.msgSalirsinGuardar.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()))
                {
                    _itemEdited = null;
                    _itemDeleted = null;
                    await Navigation.PopAsync();
                }
            }
        }

        public async void Delete(Formacion item)
        {
            stackForm.IsVisible = false;
            IsBusy = true;

            await CrudService<Formacion, System.Collections.ObjectModel.ObservableCollection<Formacion>>.DeleteItemFromList(item, Data.Formaciones, "centro");
            // On a failed save the removed item is appended back and an error shown; the page
            // stays open.
            if (await CrudService<Formacion, System.Collections.ObjectModel.ObservableCollection<Formacion>>.SaveList(item, Data.Formaciones, Data.SaveFormaciones(app.sede, app.idCV)) < 0)
            {
                Data.Formaciones.Add(item);
                await CrudService<Formacion, System.Collections.ObjectModel.ObservableCollection<Formacion>>.SaveListError(AppResources.msgErrorGeneralFormacion);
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
            // Runs here rather than in the constructor, so the pickers and bindings are set again
            // each time the page is shown.
            InitItem();
        }

    }

}
