/*
 * Xamarin.Forms page that creates or edits one Experiencia record held in the shared
 * Data.Experiencia collection. The constructor picks edit or add mode by whether the item passed
 * in has a non-empty empresa, and keeps a snapshot of its values in _itemOriginal. Each time the
 * page appears, InitItem rebuilds _item and binds the form to it. Saving validates the required
 * fields, swaps the list entry that has the same codigo for _item, persists the list, and rolls
 * the list back if the save returns a negative result. Cancel and the hardware back button copy
 * the snapshot back onto _item. A date 100 years before today marks an unset or rejected date.
 */
using Melbenia.App.Utilities;
using Melbenia.App.Helpers;
using Melbenia.App.Model;
using Melbenia.App.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageAddEditExperiencia : ContentPage, ITabPage
    {
        public string TabIcon => Melbenia.App.Resources.AppResources.iconEdit;

        public string SelectedTabIcon => Melbenia.App.Resources.AppResources.iconEdit;

        /// <summary>
        /// Backed by the IsBusyProperty field declared below; it is set to true while a save or
        /// delete runs and the form is hidden.
        /// </summary>
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        App app = Application.Current as App;

        public Experiencia _item = new Experiencia();

        private Experiencia _itemOriginal = new Experiencia();
        private Experiencia _itemEdited = new Experiencia();
        private Experiencia _itemDeleted = new Experiencia();

        BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(pageAddEditExperiencia), false);

        /// <summary>
        /// Property names of Experiencia passed to ValidateFromListRequired; whatever errors it
        /// returns are stored in _item.listaErrores and block the save.
        /// </summary>
        List<string> isRequiredList = new List<string>() { "empresa", "puesto", "funciones", "fechaentrada", "fechasalida", "salario", "motivo" };        

        /// <summary>
        /// Edit mode needs both a non-null item and a non-empty empresa, so an item with a blank
        /// empresa opens as a new record with a fresh codigo.
        /// </summary>
        public pageAddEditExperiencia(Experiencia item)
        {
            InitializeComponent();

            if (item != null && !String.IsNullOrEmpty(item.empresa))
            {
                Title = Melbenia.App.Resources.Resources_Experiencia.titleEditExperiencia.ToLower();
                _item = new Experiencia(CrudService<Experiencia, System.Collections.ObjectModel.ObservableCollection<Experiencia>>.GetItemFromListByCodigo(item, Data.Experiencia));
                // Snapshot of the loaded values, used by Cancel, OnBackButtonPressed and the
                // rollback in EditItemSaveToCollection.
                PropertyCopier<Experiencia, Experiencia>.Copy(_item, _itemOriginal);
            }
            else
            {
                Title = Melbenia.App.Resources.Resources_Experiencia.titleAddExperiencia.ToLower();
                _item = new Experiencia();
                _item.codigo = CrudService<Experiencia, System.Collections.ObjectModel.ObservableCollection<Experiencia>>.GetNextIdCodigo(Data.Experiencia);
                // Both dates start 100 years back, older than the 80-year limit the date handlers
                // enforce, so they count as not yet chosen.
                _item.fechaentrada = DateTime.Today.AddYears(-100);
                _item.fechasalida = DateTime.Today.AddYears(-100);
            }
        }

        /// <summary>
        /// Runs from OnAppearing every time the page is shown, so _item is looked up again by its
        /// codigo and the form is rebound to the current instance.
        /// </summary>
        void InitItem()
        {
            if (_item != null && !String.IsNullOrEmpty(_item.empresa))
            {
                _item = new Experiencia(CrudService<Experiencia, System.Collections.ObjectModel.ObservableCollection<Experiencia>>.GetItemFromListByCodigo(_item, Data.Experiencia));
                PropertyCopier<Experiencia, Experiencia>.Copy(_item, _itemOriginal);
                // Stored records already have real dates, so the date pickers replace the
                // placeholder entries.
                entryFechaEntrada.IsVisible = false;
                pickerFechaEntrada.IsVisible = true;
                entryFechaSalida.IsVisible = false;
                pickerFechaSalida.IsVisible = true;
            }
            else
            {
                _item = new Experiencia();
                _item.codigo = CrudService<Experiencia, System.Collections.ObjectModel.ObservableCollection<Experiencia>>.GetNextIdCodigo(Data.Experiencia);
                _item.fechaentrada = DateTime.Now.AddYears(-100);
                _item.fechasalida = DateTime.Now.AddYears(-100);
            }
            _itemEdited = null;
            _itemDeleted = null;
            _item.unSavedChanges = false;

            // Adds a blank choice to the shared Etts list so the picker can be left empty; the
            // Contains check stops repeat appearances from adding it again.
            if (!Data.Etts.Contains(String.Empty))
                Data.Etts.Add(String.Empty);
            pickerMotivos.ItemsSource = Data.MotivosSalida;
            pickerEtts.ItemsSource = Data.Etts;
            BindingContext = this;            
            // The page is the outer binding context (for IsBusy), while the form is bound to
            // _item; this must come after _item is rebuilt above.
            stackForm.BindingContext = _item;
        }

        async void Cancel(object sender, EventArgs e)
        {
            if (await DisplayAlert(Melbenia.App.Resources.AppResources.msgCancelar.ToLower(), Melbenia.App.Resources.AppResources.msgSalirsinGuardar.ToLower(),
                Melbenia.App.Resources.AppResources.msgSi.ToLower(), Melbenia.App.Resources.AppResources.msgNo.ToLower()))
            {

                // Runs only when the user confirms, restoring the snapshot values onto _item
                // before leaving.
                PropertyCopier<Experiencia, Experiencia>.Copy(_itemOriginal, _item);
                _itemEdited = null;
                _itemDeleted = null;
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// The form is hidden and IsBusy is set for the whole save; both are restored at the end
        /// whether validation fails, the save fails or the page has already been popped.
        /// </summary>
        async void EditItemSaveToCollection(object sender, EventArgs e)
        {
            stackForm.IsVisible = false;
            IsBusy = true;
            _item.listaErrores = ValidateObject<Experiencia>.ValidateFromListRequired(_item, isRequiredList);

            if (_item.listaErrores.Count == 0)
            {
                //Borrar la anterior si existiera (modificar)
                Experiencia itemOriginal = CrudService<Experiencia, System.Collections.ObjectModel.ObservableCollection<Experiencia>>.GetItemFromListByCodigo(_item, Data.Experiencia);
                // In add mode this is null because GetNextIdCodigo gave a codigo not yet in the
                // list, so the save only adds.
                if (itemOriginal != null)
                {
                    Data.Experiencia.Remove(itemOriginal);
                }

                Data.Experiencia.Add(_item);
                // A negative result from SaveList counts as failure of the app or the service.
                if (await CrudService<Experiencia, System.Collections.ObjectModel.ObservableCollection<Experiencia>>.SaveList(_item, Data.Experiencia, Data.SaveExperiencia(app.sede, app.idCV)) < 0)
                {
                    //Error en la App o en el servicio, devuelvo el valor que tenía almacenado
                    Data.Experiencia.Remove(_item);
                    // The snapshot goes back into the list only in edit mode; in add mode its
                    // empresa is empty and nothing is re-added.
                    if (_itemOriginal != null && !String.IsNullOrEmpty(_itemOriginal.empresa))
                    {
                        Data.Experiencia.Add(_itemOriginal);
                    }
                    await CrudService<Experiencia, System.Collections.ObjectModel.ObservableCollection<Experiencia>>.SaveListError(Melbenia.App.Resources.AppResources.msgErrorGeneralExperiencia);
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
            else
            {
                await CrudService<Experiencia, System.Collections.ObjectModel.ObservableCollection<Experiencia>>.ShowErrorFromValidate(_item.listaErrores);
            }

            IsBusy = false;
            stackForm.IsVisible = true;
        }

        //Salir con el boton hardware
        protected override bool OnBackButtonPressed()
        {
            // Same restore as Cancel but with no confirmation prompt.
            PropertyCopier<Experiencia, Experiencia>.Copy(_itemOriginal, _item);
            _itemEdited = null;
            _itemDeleted = null;
            return base.OnBackButtonPressed();
        }

        public async void DeleteFromButton(object sender, EventArgs e)
        {
            // The record comes from the button's CommandParameter, not from _item.
            Experiencia item = (Experiencia)(sender as Button).CommandParameter;
            Experiencia itemOriginal = CrudService<Experiencia, System.Collections.ObjectModel.ObservableCollection<Experiencia>>.GetItemFromListByCodigo(item, Data.Experiencia);
            // A record found by codigo is already stored and is deleted; otherwise it was never
            // saved, and the button behaves like leaving without saving.
            if (itemOriginal != null)
            {
                Delete(item);
            }
            else
            {
                if (await DisplayAlert(Melbenia.App.Resources.AppResources.msgCancelar.ToLower(), Melbenia.App.Resources.AppResources.msgSalirsinGuardar.ToLower(),
                    Melbenia.App.Resources.AppResources.msgSi.ToLower(), Melbenia.App.Resources.AppResources.msgNo.ToLower()))
                {
                    _itemEdited = null;
                    _itemDeleted = null;
                    await Navigation.PopAsync();
                }
            }

        }

        /// <summary>
        /// Removes the record, saves the list, and puts the record back in the list if SaveList
        /// returns a negative result; the page is popped only on success.
        /// </summary>
        public async void Delete(Experiencia item)
        {
            stackForm.IsVisible = false;
            IsBusy = true;
            await CrudService<Experiencia, System.Collections.ObjectModel.ObservableCollection<Experiencia>>.DeleteItemFromList(item, Data.Experiencia, "empresa");
            if (await CrudService<Experiencia, System.Collections.ObjectModel.ObservableCollection<Experiencia>>.SaveList(item, Data.Experiencia, Data.SaveExperiencia(app.sede, app.idCV)) < 0)
            {
                //Error en la App o en el servicio, devuelvo el valor que tenía almacenado
                Data.Experiencia.Add(item);
                await CrudService<Experiencia, System.Collections.ObjectModel.ObservableCollection<Experiencia>>.SaveListError(Melbenia.App.Resources.AppResources.msgErrorGeneralExperiencia);                            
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
        /// An emptied salary box is refilled with "0", which raises TextChanged again, this time
        /// with non-empty text.
        /// </summary>
        private void SalarioEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            if (String.IsNullOrEmpty(entry.Text))
            {
                entry.Text = "0";
            }
        }

        /// <summary>
        /// The placeholder entry is only a trigger: focusing it sets today's date, swaps in the
        /// real picker and focuses it.
        /// </summary>
        private void FechaEntradaEntry_Focused(object sender, EventArgs e)
        {
            _item.fechaentrada = DateTime.Today;
            entryFechaEntrada.IsVisible = false;
            pickerFechaEntrada.IsVisible = true;
            pickerFechaEntrada.Focus();
        }

        private void PickerFechaEntrada_Unfocused(object sender, FocusEventArgs e)
        {
            // A start date earlier than today minus 80 years, including the 100-year placeholder,
            // is reset to the placeholder and shown as "Fecha no válida". For example, a date 85
            // years back is rejected.
            if (DateTime.Compare(DateTime.Today.AddYears(-80), _item.fechaentrada) > 0)
            {
                _item.fechaentrada = DateTime.Today.AddYears(-100);
                pickerFechaEntrada.IsVisible = false;
                entryFechaEntrada.Text = "Fecha no válida";
                entryFechaEntrada.IsVisible = true;
            }

            // A start date later than the end date invalidates the end date, not the start date.
            if (DateTime.Compare(_item.fechaentrada, _item.fechasalida) > 0)
            {
                _item.fechasalida = DateTime.Today.AddYears(-100);
                pickerFechaSalida.IsVisible = false;
                entryFechaSalida.Text = "Fecha no válida";
                entryFechaSalida.IsVisible = true;
            }
        }

        private void FechaSalidaEntry_Focused(object sender, EventArgs e)
        {
            _item.fechasalida = DateTime.Today;
            entryFechaSalida.IsVisible = false;
            pickerFechaSalida.IsVisible = true;
            pickerFechaSalida.Focus();
            
        }

        private void PickerFechaSalida_Unfocused(object sender, FocusEventArgs e)
        {
            // The end date is rejected when it is older than 80 years or earlier than the start
            // date; for example, start today and end yesterday resets the end date.
            if (DateTime.Compare(DateTime.Today.AddYears(-80), _item.fechasalida) > 0 ||
                    DateTime.Compare(_item.fechaentrada, _item.fechasalida) > 0)
            {
                _item.fechasalida = DateTime.Today.AddYears(-100);
                pickerFechaSalida.IsVisible = false;
                entryFechaSalida.Text = "Fecha no válida";
                entryFechaSalida.IsVisible = true;
            }
        }

        private void TrabajandoActualmenteSwich_Toggled(object sender, ToggledEventArgs e)
        {
            // Switching on marks the job as current: a fixed motivo and today as the end date.
            if (e.Value)
            {
                _item.motivo = "Actualmente trabajando";
                _item.fechasalida = DateTime.Today;
            }
            else
            {
                // Switching off clears motivo and restores the end-date placeholder in the picker.
                _item.motivo = null;
                _item.fechasalida = DateTime.Today.AddYears(-100);
                entryFechaSalida.IsVisible = false;
                pickerFechaSalida.IsVisible = true;
                pickerFechaSalida.Date = _item.fechasalida;
                // If Unfocus raises the picker's Unfocused event, PickerFechaSalida_Unfocused sees
                // the placeholder, older than 80 years, and swaps back to the entry showing "Fecha
                // no válida".
                pickerFechaSalida.Focus();
                pickerFechaSalida.Unfocus();
            }
        }
    }
}
