/*
 * Builds an editable form over the shared personal-data record in Services.Data.datosPersonales
 * and writes each user change straight back into that record. On construction it copies the record
 * into a snapshot, stores that snapshot as JSON under the "itemOriginal" application property, and
 * then reflects over DatoPersonal to create rows. Bool properties become switches, and string and
 * int properties become entries. A date property becomes a date picker. Certain named properties
 * become tap-to-choose rows that push a list page and copy the chosen item back. Every row carries
 * its property name in ClassId, and the change handlers use it to find the matching property by
 * reflection and set the value. Saving validates required fields and availability flags, sends the
 * record through Services.Data.SaveDatosPersonales, and on success clears unSavedChanges and
 * retakes the snapshot.
 */
using Melbenia.App.CustomRenderers;
using Melbenia.App.Helpers;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using Melbenia.App.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pageDatosPersonales : ContentPage, INotifyPropertyChanged
	{
        #region Views
        #region Entrys
        /// <summary>
        /// Entries for the select-style rows, kept as fields so the chooser callbacks and the
        /// salary helpers can rewrite their text after CreateTableView has built them. Each is
        /// assigned only when the reflection loop reaches a property of that name, and it stays
        /// null otherwise.
        /// </summary>
        private BorderlessEntryDatosPersonales _nacionalidad;
        private BorderlessEntryDatosPersonales _sexo;
        private BorderlessEntryDatosPersonales _nombreMunicipio;
        private BorderlessEntryDatosPersonales _provincia;
        private BorderlessEntryDatosPersonales _permisos;
        private BorderlessEntryDatosPersonales _brutoAnual;
        private BorderlessEntryDatosPersonales _brutoHora;
        /// <summary>
        /// Hidden empty entry shown in place of the date picker when the stored date is too recent.
        /// Focusing it swaps the picker back in through OnBindingContextFocusedEntryDate.
        /// </summary>
        private BorderlessEntryDatosPersonales _entryDate;
        #endregion

        #region Pickers
        /// <summary>
        /// Picker of the DateTime row. Because it is one field, if DatoPersonal had several
        /// DateTime properties, this and _entryDate would refer only to the last row built.
        /// </summary>
        private BorderlessDatePickerDatosPersonales datePicker;
        #endregion
        #endregion

        #region Variables
        /// <summary>
        /// Yearly hours used to convert between annual and hourly gross amounts in integer
        /// arithmetic. For example, an annual 18000 divided by 1730 gives an hourly 10, because the
        /// remainder is dropped.
        /// </summary>
        private int _horasMediaConvenio = 1730;
        #endregion

        /// <summary>
        /// The running App instance, read here only for its sede value, which is passed to every
        /// save.
        /// </summary>
        App app = Application.Current as App;

        /// <summary>
        /// Names whose labels get a " *" suffix. The same list is handed to the validator before
        /// saving, so it controls both the marking and the check.
        /// </summary>
        private List<string> isRequiredList = new List<string>() {
            "nombre", "apellido1", "DNINIE", "fechaNacimiento", "lugarNacimiento", "nacionalidad", "sexo", "movil", "email", "direccion", "CP", "poblacion", "nombreMunicipio", "provincia" };
        /// <summary>
        /// Names that get no row and no header. Every change handler also skips these names, so a
        /// control whose ClassId matches one of them would never write back.
        /// </summary>
        private List<string> noShowList = new List<string>()
        {
            "codcv", "Foto", "unSavedChanges", "rpgd1", "rpgd2", "modelo145", "showPlanesAcogida", "estadoCivil", "web", "blog", "linkedin"
        };

        /// <summary>
        /// Names that bypass the type-based builders and get the dedicated rows further down the
        /// loop, most of which open a chooser page when tapped.
        /// </summary>
        private List<string> isASelectList = new List<string>() {
            "nacionalidad", "sexo", "nombreMunicipio", "provincia", "permisos", "brutoAnual", "brutoHora"
        };

        private List<string> isAErrorList = new List<string>();

        /// <summary>
        /// Copy of the record as it stood when the page opened or after the last successful save.
        /// Its JSON form is what is stored under "itemOriginal".
        /// </summary>
        private DatoPersonal _itemOriginal = new DatoPersonal();
        /// <summary>
        /// The constructor replaces this instance, so only the table created there is ever shown.
        /// </summary>
        private NoSeparatorLineTableView tablaDatosPersonales = new NoSeparatorLineTableView();

        /// <summary>
        /// Bindable busy flag, raised while a save runs. The page is its own BindingContext, so
        /// bindings on the page can follow it.
        /// </summary>
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        private BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(pageDatosPersonales), false, BindingMode.OneWay, null, null, null, null);


        public pageDatosPersonales ()
		{
			InitializeComponent ();
            // The page is bound to itself so IsBusy is reachable from bindings. The table gets the
            // shared record as its own context further down.
            BindingContext = this;

            // Moves stackMain through LayoutKeyboardHelper while it has focus and puts it back
            // when focus is lost.
            stackMain.Focused += (s, e) =>
            {
                LayoutKeyboardHelper.SetLayoutPosition(stackMain, true, 0, -300, 50);
            };
            stackMain.Unfocused += (s, e) =>
            {
                LayoutKeyboardHelper.SetLayoutPosition(stackMain, false, 0, 0, 50);
            };

            // Remove does nothing if the field's initial table was never attached. A fresh
            // form-style table with uneven row heights is then attached in its place.
            stackMain.Children.Remove(tablaDatosPersonales);
            tablaDatosPersonales = new NoSeparatorLineTableView
            {
                Intent = TableIntent.Form,
                HasUnevenRows = true,
                BackgroundColor = Color.White
            };
            stackMain.Children.Add(tablaDatosPersonales);

            try
            {
                // Opening the page counts as a clean state: the unsaved-changes flag is cleared
                // and the snapshot is retaken from the current record.
                Services.Data.datosPersonales.unSavedChanges = false;
                // Application.Current.Properties is a dictionary whose Add throws on an existing
                // key, so any older snapshot is removed first.
                if (Application.Current.Properties.ContainsKey("itemOriginal"))
                {
                    Application.Current.Properties.Remove("itemOriginal");
                }

                // PropertyCopier fills _itemOriginal from the live record, and the result is
                // stored as a JSON string. Any exception in this block is swallowed, and the page
                // still builds its rows.
                PropertyCopier<DatoPersonal, DatoPersonal>
                    .Copy(Services.Data.datosPersonales, _itemOriginal);
                Application.Current.Properties.Add("itemOriginal", JsonConvert.SerializeObject(_itemOriginal));
            }
            catch (Exception ex)
            {
            }

            // Rows are filled from the record's values at the moment CreateTableView runs. Later
            // edits reach the record through the event handlers.
            tablaDatosPersonales.BindingContext = Services.Data.datosPersonales;
            CreateTableView();
        }

        /// <summary>
        /// Builds one TableSection: a title row first, then, for each property GetProperties
        /// returns, a row chosen by the name lists and the property type. Extra header rows are
        /// inserted after certain properties, and the section is attached to the table's Root at
        /// the end.
        /// </summary>
        public void CreateTableView()
        {
            var tableSection = new TableSection();

            // Title row: the datosPersonales resource in lower case, followed by an icon label in
            // the same horizontal stack.
            StackLayout contenedor = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.FromHex("#f3c43c"), Margin = new Thickness(0, 0)};
            Label _lblIcon = new IconLabel
            {
                Text = "\uf007",
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18,
                TextColor = Color.FromHex("#fff"),
            };
            Label lblTitle = new BorderlessLabel
            {
                Text = Resources_DatosPersonales.datosPersonales.ToLower(),
                TextColor = Color.FromHex("#fff"),
                FontSize = 18,
                Margin = new Thickness(10, 10),
                HorizontalTextAlignment = TextAlignment.Start
            };
            // The variable cell is reused for every row below. Each branch assigns a new ViewCell
            // to it before adding it to the section.
            var cell = new ViewCell
            {
                View = contenedor
            };

            contenedor.Children.Add(lblTitle);
            contenedor.Children.Add(_lblIcon);
            tableSection.Add(cell);

            try
            {
                // Rows appear in the order GetProperties yields the properties. The headers added
                // after permisos, provincia and dnavidad land where they do only because of that
                // order.
                foreach (var property in typeof(DatoPersonal).GetProperties())
                {
                    //--Contenedor para el label y el toggle 
                    StackLayout contentStack = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };

                    // Separator placed under most rows. A new one is created for each property, so
                    // no view ends up in two cells.
                    BoxView lineView = new BoxView
                    {
                        HeightRequest = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        Color = Color.FromHex("#9E9E9E")
                    };

                    //--Type of property
                    Type t = property.PropertyType;
                    // Read once from the shared record before the row is built. Branches call
                    // ToString on it, so a null value throws, and the catch after the loop shows
                    // an alert and leaves out the remaining rows.
                    var actualValue = property.GetValue(Services.Data.datosPersonales, null);

                    // The label comes from Resources_DatosPersonales under the property name, and
                    // a missing or empty resource falls back to the raw name. For example, a
                    // required property whose resource text is T is labelled "T *".
                    var lableTextTmp = Resources_DatosPersonales.ResourceManager.GetString(property.Name);
                    var labelText = string.IsNullOrEmpty(lableTextTmp) ? property.Name : lableTextTmp;
                    if (isRequiredList.IndexOf(property.Name) >= 0)
                    {
                        labelText += " *";
                    }

                    // Properties in noShowList are skipped whole, including the header checks
                    // further down.
                    if (noShowList.IndexOf(property.Name) < 0)
                    {
                        // Only names outside isASelectList reach the type branches. bool, string,
                        // int and DateTime each have one branch, and a property of any other type
                        // gets no row here.
                        if (isASelectList.IndexOf(property.Name) < 0)
                        {
                            // Bool row: a label and a Switch whose ClassId holds the property
                            // name, which OnBindingContextChangedSwitch uses to find the property
                            // again.
                            if (t.Equals(typeof(bool)))
                            {
                                //--Label de la propiedad
                                Label _lblCell = new Label
                                {
                                    Text = labelText,
                                    HorizontalOptions = LayoutOptions.Center,
                                    FontSize = 18,
                                    TextColor = Color.Black,
                                    VerticalOptions = LayoutOptions.Center
                                };

                                //--Toggle con la propiedad
                                Switch _mySwitch = new Switch
                                {
                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                    BindingContext = property,
                                    IsToggled = (bool)actualValue,
                                    ClassId = property.Name,
                                };
                                if (Device.RuntimePlatform == "iOS")
                                {
                                    _mySwitch.Scale = 0.8;
                                }
                                // Subscribed after IsToggled has been set from the record, so
                                // filling the row does not trigger a write.
                                _mySwitch.Toggled += OnBindingContextChangedSwitch;

                                StackLayout contentString = new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    VerticalOptions = LayoutOptions.Center,
                                    Padding = new Thickness(5, 5, 10, 5),
                                    Margin = new Thickness(0, 3)
                                };
                                contentString.Children.Add(_lblCell);
                                contentString.Children.Add(_mySwitch);

                                cell = new ViewCell
                                {
                                    View = contentStack
                                };

                                contentStack.Children.Add(contentString);
                                contentStack.Children.Add(lineView);

                                tableSection.Add(cell);
                            }
                            // String rows, except email, which gets its own read-only row further
                            // down.
                            if (t.Equals(typeof(string)) && !property.Name.Equals("email"))
                            {
                                Label _lblEntry = new Label
                                {
                                    Text = labelText,
                                    TextColor = Color.FromHex("#f3c43c"),
                                    FontSize = 18,
                                    Margin = new Thickness(5, 0)
                                };
                                // The text comes from the record. GetTextColor returns the default
                                // color for a non-empty value and black for an empty one.
                                BorderlessEntryDatosPersonales _entry = new BorderlessEntryDatosPersonales
                                {
                                    Placeholder = string.Empty,
                                    BindingContext = property,
                                    Keyboard = Keyboard.Text,

                                    HorizontalTextAlignment = TextAlignment.Start,
                                    Text = actualValue.ToString(),
                                    TextColor = GetTextColor(property),
                                    ClassId = property.Name,
                                };
                                // The DNINIE entry is read-only, and its label is replaced by the
                                // lower-case txtDNI resource plus a fixed note, so this row cannot
                                // change the stored value.
                                if (property.Name.Equals("DNINIE"))
                                {
                                    _lblEntry.Text = Resources.AppResources.txtDNI.ToLower() + " (si quieres modificarlo, ponte en contacto con tu delegación)";
                                    _entry.IsReadOnly = true;
                                }
                                if (Device.RuntimePlatform == "iOS")
                                {
                                    _entry.Margin = new Thickness(0, 10);
                                }
                                // telefono and movil remain string properties but are given a
                                // numeric keyboard.
                                if (property.Name.Equals("telefono") || property.Name.Equals("movil"))
                                {
                                    _entry.Keyboard = Keyboard.Numeric;
                                }
                                // Subscribed after Text has been set, so the initial fill does not
                                // write back into the record.
                                _entry.TextChanged += OnBindingContextChanged;

                                cell = new ViewCell
                                {
                                    View = contentStack
                                };

                                contentStack.Children.Add(_lblEntry);
                                contentStack.Children.Add(_entry);
                                contentStack.Children.Add(lineView);

                                tableSection.Add(cell);
                            }
                            // Int rows, except numHijos. numHijos matches no other branch, so it
                            // gets no row at all. The label text becomes the placeholder instead
                            // of a separate label.
                            if (t.Equals(typeof(int)) && !property.Name.Equals("numHijos"))
                            {
                                BorderlessEntryDatosPersonales _entry = new BorderlessEntryDatosPersonales
                                {
                                    Placeholder = labelText,
                                    BindingContext = property,
                                    Keyboard = Keyboard.Numeric,
                                    HorizontalTextAlignment = TextAlignment.Start,
                                    Text = actualValue.ToString(),
                                    TextColor = GetTextColor(property),
                                    ClassId = property.Name
                                };
                                if (Device.RuntimePlatform == "iOS")
                                {
                                    _entry.Margin = new Thickness(0, 10);
                                }
                                // OnBindingContextChangedInt parses every text change. Empty text
                                // stores 0.
                                _entry.TextChanged += OnBindingContextChangedInt;

                                cell = new ViewCell
                                {
                                    View = contentStack
                                };

                                contentStack.Children.Add(_entry);
                                contentStack.Children.Add(lineView);

                                tableSection.Add(cell);
                            }
                            // Date row: the value is turned into text and parsed back with
                            // DateTime.Parse, so it depends on the current culture's date format.
                            if (t.Equals(typeof(DateTime)))
                            {
                                Label _lblEntry = new Label
                                {
                                    Text = labelText,
                                    TextColor = Color.FromHex("#f3c43c"),
                                    FontSize = 18,
                                    Margin = new Thickness(5, 0)
                                };
                                // The ClassId of this hidden entry names no DatoPersonal property,
                                // and it has no TextChanged handler, so it never writes into the
                                // record.
                                this._entryDate = new BorderlessEntryDatosPersonales
                                {
                                    IsVisible = false,
                                    ClassId = "entryFechaNacimiento",
                                };
                                _entryDate.Focused += OnBindingContextFocusedEntryDate;
                                datePicker = new BorderlessDatePickerDatosPersonales
                                {
                                    BindingContext = property,
                                    Date = DateTime.Parse(actualValue.ToString()),
                                    Format = "d",
                                    TextColor = GetTextColor(property),
                                    ClassId = property.Name,
                                    IsVisible = true
                                };
                                // A stored date later than today minus 14 years shows the empty
                                // entry instead and resets the picker to today, so that stored
                                // date is not displayed. An older date is shown in the picker
                                // directly.
                                if (DateTime.Compare(DateTime.Parse(actualValue.ToString()), DateTime.Today.AddYears(-14)) > 0)
                                {
                                    _entryDate.IsVisible = true;
                                    datePicker.IsVisible = false;
                                    datePicker.Date = DateTime.Today;
                                }
                                if (Device.RuntimePlatform == "iOS")
                                {
                                    datePicker.Margin = new Thickness(0, 10);
                                }
                                // Subscribed after the reset to today, so that reset is not
                                // written back. Only a date the user picks reaches the record.
                                datePicker.DateSelected += OnBindingContextChangedDateTime;

                                cell = new ViewCell
                                {
                                    View = contentStack
                                };

                                contentStack.Children.Add(_lblEntry);
                                contentStack.Children.Add(_entryDate);
                                contentStack.Children.Add(datePicker);

                                tableSection.Add(cell);
                            }
                        }

                        // Email is shown as a plain label built from the current value. With no
                        // handler attached, this page never changes the email.
                        if (property.Name.Equals("email"))
                        {
                            StackLayout stackEmail = new StackLayout
                            {
                                Padding = new Thickness(5, 0, 0, 0)
                            };
                            Label _lblEntry = new Label
                            {
                                Text = labelText,
                                TextColor = Color.FromHex("#f3c43c"),
                                FontSize = 18,
                                Margin = new Thickness(5, 0)
                            };
                            Label _lblEmail = new Label
                            {
                                BindingContext = property,
                                HorizontalTextAlignment = TextAlignment.Start,
                                Text = actualValue.ToString(),
                                TextColor = Color.Black,
                                FontSize = 18,
                                Margin = new Thickness(0, 10)
                            };

                            cell = new ViewCell
                            {
                                View = stackEmail
                            };
                            stackEmail.Children.Add(_lblEntry);
                            stackEmail.Children.Add(_lblEmail);
                            tableSection.Add(cell);
                        }

                        // The select rows share one pattern. The entry is InputTransparent so taps
                        // reach the cell, cell.Tapped opens a chooser page, and TextChanged writes
                        // the chosen text into the record through OnBindingContextChanged.
                        if (property.Name.Equals("nacionalidad"))
                        {
                            StackLayout stackNacionalidad = new StackLayout();
                            stackNacionalidad.Margin = new Thickness(0, 5, 0, 5);

                            Label _lblEntry = new Label
                            {
                                Text = labelText,
                                TextColor = Color.FromHex("#f3c43c"),
                                FontSize = 18,
                                Margin = new Thickness(5, 0)
                            };

                            this._nacionalidad = new BorderlessEntryDatosPersonales
                            {
                                Placeholder = string.Empty,
                                BindingContext = property,
                                InputTransparent = true,
                                HorizontalTextAlignment = TextAlignment.Start,
                                Text = actualValue.ToString(),
                                TextColor = GetTextColor(property),
                                ClassId = property.Name,
                            };
                            if (Device.RuntimePlatform == "iOS")
                            {
                                _nacionalidad.Margin = new Thickness(0, 10);
                            }
                            // Chooser callbacks set _nacionalidad.Text, and this handler is what
                            // carries that text into the nacionalidad property.
                            _nacionalidad.TextChanged += OnBindingContextChanged;

                            cell = new ViewCell
                            {
                                View = contentStack,
                            };

                            contentStack.Children.Add(_lblEntry);
                            contentStack.Children.Add(_nacionalidad);
                            contentStack.Children.Add(lineView);
                            cell.Tapped += ElegirNacionEvent;

                            tableSection.Add(cell);
                        }

                        if (property.Name.Equals("sexo"))
                        {
                            Label _lblEntry = new Label
                            {
                                Text = labelText,
                                TextColor = Color.FromHex("#f3c43c"),
                                FontSize = 18,
                                Margin = new Thickness(5, 0)
                            };

                            // Same select pattern for sexo. The chooser lists two resource
                            // strings.
                            this._sexo = new BorderlessEntryDatosPersonales
                            {
                                Placeholder = string.Empty,
                                BindingContext = property,
                                InputTransparent = true,
                                HorizontalTextAlignment = TextAlignment.Start,
                                Text = actualValue.ToString(),
                                TextColor = GetTextColor(property),
                                ClassId = property.Name,
                            };
                            if (Device.RuntimePlatform == "iOS")
                            {
                                _sexo.Margin = new Thickness(0, 10);
                            }
                            _sexo.TextChanged += OnBindingContextChanged;

                            cell = new ViewCell
                            {
                                View = contentStack,
                            };

                            contentStack.Children.Add(_lblEntry);
                            contentStack.Children.Add(_sexo);
                            contentStack.Children.Add(lineView);
                            cell.Tapped += ElegirSexoEvent;

                            tableSection.Add(cell);
                        }

                        if (property.Name.Equals("nombreMunicipio"))
                        {
                            Label _lblEntry = new Label
                            {
                                Text = labelText,
                                TextColor = Color.FromHex("#f3c43c"),
                                FontSize = 18,
                                Margin = new Thickness(5, 0)
                            };

                            // Same select pattern for the municipality. The chooser returns
                            // Municipio items whose nombre is title-cased before it is shown.
                            this._nombreMunicipio = new BorderlessEntryDatosPersonales
                            {
                                Placeholder = string.Empty,
                                BindingContext = property,
                                InputTransparent = true,
                                HorizontalTextAlignment = TextAlignment.Start,
                                Text = actualValue.ToString(),
                                TextColor = GetTextColor(property),
                                ClassId = property.Name,
                            };
                            if (Device.RuntimePlatform == "iOS")
                            {
                                _nombreMunicipio.Margin = new Thickness(0, 10);
                            }
                            _nombreMunicipio.TextChanged += OnBindingContextChanged;

                            cell = new ViewCell
                            {
                                View = contentStack,
                            };

                            contentStack.Children.Add(_lblEntry);
                            contentStack.Children.Add(_nombreMunicipio);
                            contentStack.Children.Add(lineView);
                            cell.Tapped += ElegirMunicipioEvent;

                            tableSection.Add(cell);
                        }

                        if (property.Name.Equals("provincia"))
                        {
                            Label _lblEntry = new Label
                            {
                                Text = labelText,
                                TextColor = Color.FromHex("#f3c43c"),
                                FontSize = 18,
                                Margin = new Thickness(5, 0)
                            };

                            // Same select pattern for provincia, using Provincia items from its
                            // chooser page.
                            this._provincia = new BorderlessEntryDatosPersonales
                            {
                                Placeholder = string.Empty,
                                BindingContext = property,
                                InputTransparent = true,
                                HorizontalTextAlignment = TextAlignment.Start,
                                Text = actualValue.ToString(),
                                TextColor = GetTextColor(property),
                                ClassId = property.Name,
                            };
                            if (Device.RuntimePlatform == "iOS")
                            {
                                _provincia.Margin = new Thickness(0, 10);
                            }
                            _provincia.TextChanged += OnBindingContextChanged;

                            cell = new ViewCell
                            {
                                View = contentStack,
                            };

                            contentStack.Children.Add(_lblEntry);
                            contentStack.Children.Add(_provincia);
                            contentStack.Children.Add(lineView);
                            cell.Tapped += ElegirProvinciaEvent;

                            tableSection.Add(cell);
                        }

                        if (property.Name.Equals("permisos"))
                        {
                            // The permisos row shows its label text rather than a stored value and
                            // has no property as BindingContext. Tapping it opens
                            // pagePermisosConduccion, and no result is read back here.
                            this._permisos = new BorderlessEntryDatosPersonales
                            {
                                Placeholder = string.Empty,
                                InputTransparent = true,
                                HorizontalTextAlignment = TextAlignment.Start,
                                Text = labelText,
                                TextColor = Color.Black,
                                ClassId = property.Name,
                            };
                            if (Device.RuntimePlatform == "iOS")
                            {
                                _permisos.Margin = new Thickness(0, 10);
                            }
                            _permisos.TextChanged += OnBindingContextChanged;

                            cell = new ViewCell
                            {
                                View = contentStack,
                            };

                            contentStack.Children.Add(_permisos);
                            contentStack.Children.Add(lineView);
                            cell.Tapped += ElegirPermisosEvent;

                            tableSection.Add(cell);
                        }
                        if (property.Name.Equals("brutoAnual"))
                        {
                            StackLayout stackBrutoAnual = new StackLayout();
                            stackBrutoAnual.Margin = new Thickness(0, 5, 0, 5);
                            stackBrutoAnual.HorizontalOptions = LayoutOptions.FillAndExpand;

                            Label _lblEntry = new Label
                            {
                                Text = labelText,
                                TextColor = Color.FromHex("#f3c43c"),
                                FontSize = 18,
                                Margin = new Thickness(5, 0)
                            };

                            // Starts as "sin especificar" and is replaced at once by the formatted
                            // stored amount. No TextChanged handler is attached, because the
                            // salary choosers write both amounts to the record themselves.
                            this._brutoAnual = new BorderlessEntryDatosPersonales
                            {
                                Placeholder = string.Empty,
                                BindingContext = property,
                                InputTransparent = true,
                                HorizontalTextAlignment = TextAlignment.Start,
                                Text = "sin especificar",
                                TextColor = GetTextColor(property),
                                ClassId = property.Name,
                                Margin = new Thickness(0, 0),
                            };
                            _brutoAnual.Text = GetLabelTextBrutoAnualHora(actualValue.ToString());
                            if (Device.RuntimePlatform == "iOS")
                            {
                                _brutoAnual.Margin = new Thickness(0, 10);
                            }

                            cell = new ViewCell
                            {
                                View = contentStack,
                            };

                            contentStack.Children.Add(_lblEntry);
                            contentStack.Children.Add(_brutoAnual);
                            contentStack.Children.Add(lineView);
                            cell.Tapped += ElegirBrutoAnualEvent;

                            tableSection.Add(cell);
                        }

                        if (property.Name.Equals("brutoHora"))
                        {
                            StackLayout stackBrutoHora = new StackLayout();
                            stackBrutoHora.Margin = new Thickness(0, 5, 0, 5);
                            stackBrutoHora.HorizontalOptions = LayoutOptions.FillAndExpand;

                            Label _lblEntry = new Label
                            {
                                Text = labelText,
                                TextColor = Color.FromHex("#f3c43c"),
                                FontSize = 18,
                                Margin = new Thickness(5, 0)
                            };

                            // Built like the brutoAnual row and opens ElegirBrutoHoraEvent. Its
                            // text also comes from GetLabelTextBrutoAnualHora, for example ">= 11
                            // €" for a stored value of 11.
                            this._brutoHora = new BorderlessEntryDatosPersonales
                            {
                                Placeholder = string.Empty,
                                BindingContext = property,
                                InputTransparent = true,
                                HorizontalTextAlignment = TextAlignment.Start,
                                Text = "sin especificar",
                                TextColor = GetTextColor(property),
                                ClassId = property.Name,
                                Margin = new Thickness(0, 0),
                            };
                            _brutoHora.Text = GetLabelTextBrutoAnualHora(actualValue.ToString());
                            if (Device.RuntimePlatform == "iOS")
                            {
                                _brutoHora.Margin = new Thickness(0, 10);
                            }

                            cell = new ViewCell
                            {
                                View = contentStack,
                            };

                            contentStack.Children.Add(_lblEntry);
                            contentStack.Children.Add(_brutoHora);
                            cell.Tapped += ElegirBrutoHoraEvent;

                            tableSection.Add(cell);
                        }

                        // Header for the contact section, placed right after the permisos row.
                        if (property.Name.Equals("permisos"))
                        {
                            StackLayout stackNoShowHeader = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.FromHex("#f3c43c"), Margin = new Thickness(0, 0) };
                            _lblIcon = new IconLabel
                            {
                                Text = "\uf2bb",
                                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                                VerticalOptions = LayoutOptions.Center,
                                FontSize = 18,
                                TextColor = Color.FromHex("#fff"),
                            };
                            lblTitle = new BorderlessLabel
                            {
                                Text = Resources_DatosPersonales.datosContacto.ToLower(),
                                TextColor = Color.FromHex("#fff"),
                                FontSize = 18,
                                Margin = new Thickness(10, 10),
                                HorizontalTextAlignment = TextAlignment.Start
                            };
                            cell = new ViewCell
                            {
                                View = stackNoShowHeader
                            };
                            stackNoShowHeader.Children.Add(lblTitle);
                            stackNoShowHeader.Children.Add(_lblIcon);
                            tableSection.Add(cell);
                        }

                        // Header for the availability section, placed right after the provincia
                        // row, ahead of the availability switches that follow.
                        if (property.Name.Equals("provincia"))
                        {
                            StackLayout stackShowHeader = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.FromHex("#f3c43c"), Margin = new Thickness(0, 0) };
                            _lblIcon = new IconLabel
                            {
                                Text = "\uf64a",
                                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                                VerticalOptions = LayoutOptions.Center,
                                FontSize = 18,
                                TextColor = Color.FromHex("#fff"),
                            };
                            Label lblTitle2 = new BorderlessLabel
                            {
                                Text = Resources_DatosPersonales.disponibilidad.ToLower(),
                                TextColor = Color.FromHex("#fff"),
                                FontSize = 18,
                                Margin = new Thickness(10, 10),
                                HorizontalTextAlignment = TextAlignment.Start
                            };
                            cell = new ViewCell
                            {
                                View = stackShowHeader
                            };
                            stackShowHeader.Children.Add(lblTitle2);
                            stackShowHeader.Children.Add(_lblIcon);
                            tableSection.Add(cell);
                        }

                        // Header for the salary-expectation section, placed right after the
                        // dnavidad switch and before the brutoAnual and brutoHora rows.
                        if (property.Name.Equals("dnavidad"))
                        {
                            StackLayout stackNoShowHeader = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.FromHex("#f3c43c"), Margin = new Thickness(0, 0) };
                            _lblIcon = new IconLabel
                            {
                                Text = "\uf153",
                                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                                VerticalOptions = LayoutOptions.Center,
                                FontSize = 18,
                                TextColor = Color.FromHex("#fff"),
                            };
                            lblTitle = new BorderlessLabel
                            {
                                Text = Resources_DatosPersonales.expectativasSalariales.ToLower(),
                                TextColor = Color.FromHex("#fff"),
                                FontSize = 18,
                                Margin = new Thickness(10, 10),
                                HorizontalTextAlignment = TextAlignment.Start
                            };
                            cell = new ViewCell
                            {
                                View = stackNoShowHeader
                            };
                            stackNoShowHeader.Children.Add(lblTitle);
                            stackNoShowHeader.Children.Add(_lblIcon);
                            tableSection.Add(cell);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Not awaited. The loop stops at the failing property, but the section is still
                // attached below with the rows built so far.
                DisplayAlert(AppResources.msgError, AppResources.msgErrorGeneralMostrandoDatos, AppResources.msgVale);
            }

            // The section is attached only after the loop, so the table is filled in one step.
            tablaDatosPersonales.Root.Add(tableSection);

            if (!Services.Data.datosPersonales.email.Equals(Services.Data.datosPersonales.email))
            {
                Services.Data.datosPersonales.listaErrores = ValidateObject<DatoPersonal>.ValidateFromListRequired(Services.Data.datosPersonales, isRequiredList);
                if(Services.Data.datosPersonales.listaErrores.Count == 0)
                {
                    UpperDatosPersonalesStrings();
                }
            }
        }
#region eventos
        /// <summary>
        /// Metodo para crear ViewCell con etiquetas de separacion de datos
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static ViewCell CreateTableSectionByLabel(string text)
        {
            // AppResources.corporateYellow is read as a hex color string for the label text.
            var label = new Label() { FontSize = 18, TextColor = Color.FromHex(AppResources.corporateYellow), Text = text };

            var stack = new StackLayout { Padding = new Thickness(10, 10), Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { label } };
            return new ViewCell { View = stack };
        }

        /// <summary>
        /// Metodo para mostrar el control DatePicker al pulsar o recibir el foco el control padre
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnBindingContextFocusedEntryDate(object sender, EventArgs e)
        {
            // Swaps the hidden entry for the picker and focuses the picker so a date can be chosen
            // straight away. OnBindingContextChangedDateTime then writes the chosen date back.
            _entryDate.IsVisible = false;
            datePicker.IsVisible = true;
            datePicker.Focus();
        }
        /// <summary>
        /// Metodo del evento al llamar a los controles Picker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBindingContextChangedDateTime(object sender, DateChangedEventArgs e)
        {
            base.OnBindingContextChanged();
            // Finds the property whose name equals the picker's ClassId, stores the picked Date,
            // recolors the picker from the new value, releases focus and stops the search. A
            // failing SetValue shows an alert instead.
            DatePicker _dataPicker = sender as DatePicker;
            foreach (var property in typeof(DatoPersonal).GetProperties())
            {
                if (noShowList.IndexOf(property.Name) < 0)
                {
                    if (_dataPicker != null && _dataPicker.ClassId != null)
                    {
                        try
                        {
                            if (property.Name.Equals(_dataPicker.ClassId))
                            {
                                property.SetValue(Services.Data.datosPersonales, _dataPicker.Date);
                                _dataPicker.TextColor = GetTextColor(property);
                                _dataPicker.Unfocus();
                                break;
                            }
                        }
                        catch
                        {
                            DisplayAlert(AppResources.msgError, Resources_DatosPersonales.msgErrorGeneralGuardandoDatosPersonales, AppResources.msgVale);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Metodo del evento al llamar a los controles Switch
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnBindingContextChangedSwitch(object sender, EventArgs e)
        {
            base.OnBindingContextChanged();
            // Same lookup by ClassId, storing IsToggled. There is no break, but property names are
            // unique, so only one property is written.
            Switch _switch = sender as Switch;
            foreach (var property in typeof(DatoPersonal).GetProperties())
            {
                if (noShowList.IndexOf(property.Name) < 0)
                {
                    if (_switch != null && _switch.ClassId != null)
                    {
                        try
                        {
                            if (property.Name.Equals(_switch.ClassId))
                            {
                                property.SetValue(Services.Data.datosPersonales, _switch.IsToggled);
                            }
                        }
                        catch
                        {
                            DisplayAlert(AppResources.msgError, Resources_DatosPersonales.msgErrorGeneralGuardandoDatosPersonales, AppResources.msgVale);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handler for the int rows. Empty text stores 0 and "25" stores 25. Text such as "2a", or
        /// a number beyond the Int32 range, makes Convert.ToInt32 throw, which leaves the property
        /// unchanged and shows an alert.
        /// </summary>
        protected void OnBindingContextChangedInt(object sender, EventArgs e)
        {
            base.OnBindingContextChanged();
            Entry _entry = sender as Entry;
            foreach (var property in typeof(DatoPersonal).GetProperties())
            {
                if (noShowList.IndexOf(property.Name) < 0)
                {
                    if (_entry != null && _entry.ClassId != null)
                    {
                        try
                        {
                            if (property.Name.Equals(_entry.ClassId))
                            {
                                if(string.IsNullOrEmpty(_entry.Text))
                                {
                                    property.SetValue(Services.Data.datosPersonales, 0);
                                }
                                else
                                {
                                    property.SetValue(Services.Data.datosPersonales, Convert.ToInt32(_entry.Text));
                                }
                                // Int rows show their label as a placeholder, so the placeholder
                                // color is what gets updated.
                                _entry.PlaceholderColor = GetTextColor(property);
                            }
                        }
                        catch
                        {
                            DisplayAlert(AppResources.msgError, Resources_DatosPersonales.msgErrorGeneralGuardandoDatosPersonales, AppResources.msgVale);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// /// Metodo del evento al llamar a los controles Entry
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnBindingContextChanged(object sender, EventArgs e)
        {
            base.OnBindingContextChanged();
            // Stores the entry's text unchanged into the property named by ClassId. The typed text
            // rows and the select rows both use this handler, so chooser selections reach the
            // record through it.
            Entry _entry = sender as Entry;
            foreach (var property in typeof(DatoPersonal).GetProperties())
            {
                if (noShowList.IndexOf(property.Name) < 0)
                {
                    if (_entry != null && _entry.ClassId != null)
                    {
                        try
                        {
                            if (property.Name.Equals(_entry.ClassId))
                            {
                                property.SetValue(Services.Data.datosPersonales, _entry.Text);
                                _entry.PlaceholderColor = GetTextColor(property);
                            }
                        }
                        catch
                        {
                            DisplayAlert(AppResources.msgError, Resources_DatosPersonales.msgErrorGeneralGuardandoDatosPersonales, AppResources.msgVale);
                        }
                    }
                }
            }
        }
        #endregion
#region events entry
        /// <summary>
        /// Creates a new chooser page on every tap, so selection handlers never pile up on one
        /// list. The selected text is title-cased into _nacionalidad, whose TextChanged handler
        /// stores it, and the chooser is then popped.
        /// </summary>
        private void ElegirNacionEvent(object sender, EventArgs e)
        {
            pageNacionalidades _pageNacionalidades = new pageNacionalidades();
            _pageNacionalidades.listaNacionalidades.ItemSelected += (object source, SelectedItemChangedEventArgs args) =>
            {
                this._nacionalidad.Text = ToTittleCase.GetText(args.SelectedItem.ToString());
                Navigation.PopAsync();
            };
            Navigation.PushAsync(_pageNacionalidades);
        }

        /// <summary>
        /// Annual salary chooser. The selected text is parsed into thousands, and the hourly amount
        /// is derived from it with _horasMediaConvenio.
        /// </summary>
        private void ElegirBrutoAnualEvent(object sender, EventArgs e)
        {
            pageBrutoAnual _pageBrutoAnual = new pageBrutoAnual();
            _pageBrutoAnual.listaBrutoAnual.ItemSelected += (object source, SelectedItemChangedEventArgs args) =>
            {
                var label = args.SelectedItem.ToString();
                if(!CheckExpectativasSinEspecificar(label))
                {
                    // Takes the text between the first space and the first dot. For example, ">=
                    // 18.000 €" gives s = 3, fin = 5 and num = "18".
                    var s = label.IndexOf(" ") + 1;
                    var fin = label.IndexOf(".");
                    var num = label.Substring(s, fin - s);
                    try
                    {
                        // Appending "000" turns "18" into 18000, and the hourly amount becomes
                        // 18000 / 1730 = 10. Conversion failures are swallowed, leaving both
                        // amounts as they were.
                        Services.Data.datosPersonales.brutoAnual = Convert.ToInt32(num + "000");
                        Services.Data.datosPersonales.brutoHora = Services.Data.datosPersonales.brutoAnual / _horasMediaConvenio;
                    }
                    catch(Exception ex)
                    {

                    }
                    // Both labels are refreshed from the record whether or not the conversion
                    // succeeded.
                    this._brutoAnual.Text = GetLabelTextBrutoAnualHora(Services.Data.datosPersonales.brutoAnual.ToString());
                    this._brutoHora.Text = GetLabelTextBrutoAnualHora(Services.Data.datosPersonales.brutoHora.ToString());
                }

                Navigation.PopAsync();
            };
            Navigation.PushAsync(_pageBrutoAnual);
        }

        /// <summary>
        /// Hourly salary chooser. The selected text is parsed as the hourly amount, and the annual
        /// amount is derived from it.
        /// </summary>
        private void ElegirBrutoHoraEvent(object sender, EventArgs e)
        {
            pageBrutoHora _pageBrutoHora = new pageBrutoHora();
            _pageBrutoHora.listaBrutoHora.ItemSelected += (object source, SelectedItemChangedEventArgs args) =>
            {
                var label = args.SelectedItem.ToString();
                if (!CheckExpectativasSinEspecificar(label))
                {
                    // Takes the text between the first and last spaces. For example, ">= 12 €"
                    // gives num = "12".
                    var s = label.IndexOf(" ") + 1;
                    var fin = label.LastIndexOf(" ");
                    var num = label.Substring(s, fin - s);
                    try
                    {
                        Services.Data.datosPersonales.brutoHora = Convert.ToInt32(num);
                        // Integer steps round the annual amount down to whole thousands. For
                        // example, 12 * 1730 = 20760, divided by 1000 gives 20, and multiplied by
                        // 1000 gives 20000.
                        Services.Data.datosPersonales.brutoAnual = Services.Data.datosPersonales.brutoHora * _horasMediaConvenio / 1000 * 1000;
                    }
                    catch (Exception ex)
                    {

                    }
                    this._brutoAnual.Text = GetLabelTextBrutoAnualHora(Services.Data.datosPersonales.brutoAnual.ToString());
                    this._brutoHora.Text = GetLabelTextBrutoAnualHora(Services.Data.datosPersonales.brutoHora.ToString());
                }

                Navigation.PopAsync();
            };
            Navigation.PushAsync(_pageBrutoHora);
        }

        private void ElegirSexoEvent(object sender, EventArgs e)
        {
            // The chooser is given the two sexo values from the resources, and the chosen string
            // is copied into _sexo as is.
            pageSexos _pageSexos = new pageSexos(new List<string> { Resources.Resources_DatosPersonales.hombre, Resources.Resources_DatosPersonales.mujer });
            _pageSexos.listaSexos.ItemSelected += (object source, SelectedItemChangedEventArgs args) =>
            {
                this._sexo.Text = args.SelectedItem.ToString();
                Navigation.PopAsync();
            };
            Navigation.PushAsync(_pageSexos);
        }

        private void ElegirMunicipioEvent(object sender, EventArgs e)
        {
            pageMunicipios _pageMunicipios = new pageMunicipios();
            _pageMunicipios.listaMunicipios.ItemSelected += (object source, SelectedItemChangedEventArgs args) =>
            {
                // SelectedItem is cast to Municipio, and only its nombre, title-cased, goes into
                // the entry.
                Municipio itemMunicipio = (Municipio)args.SelectedItem;
                this._nombreMunicipio.Text = ToTittleCase.GetText(itemMunicipio.nombre);
                Navigation.PopAsync();
            };
            Navigation.PushAsync(_pageMunicipios);
        }

        private void ElegirProvinciaEvent(object sender, EventArgs e)
        {
            pageProvincias _pageProvincias = new pageProvincias();
            _pageProvincias.listaProvincias.ItemSelected += (object source, SelectedItemChangedEventArgs args) =>
            {
                // SelectedItem is cast to Provincia, and its title-cased nombre becomes the row
                // text.
                Provincia itemProvincia = (Provincia)args.SelectedItem;
                this._provincia.Text = ToTittleCase.GetText(itemProvincia.nombre);
                Navigation.PopAsync();
            };
            Navigation.PushAsync(_pageProvincias);
        }

        /// <summary>
        /// Only navigates. Any change to permisos is left to pagePermisosConduccion.
        /// </summary>
        private void ElegirPermisosEvent(object sender, EventArgs e)
        {
            pagePermisosConduccion _pagePermisosConduccion = new pagePermisosConduccion();

            Navigation.PushAsync(_pagePermisosConduccion);
        }
#endregion
        #region Utilities
        /// <summary>
        /// Reads the property's current value from the record. For example, an int 0 prints as "0",
        /// which is non-empty and gives Color.Default, while a null or empty string gives
        /// Color.Black.
        /// </summary>
        private Color GetTextColor(PropertyInfo property)
        {
            var _value = property.GetValue(Services.Data.datosPersonales, null);
            if (!string.IsNullOrEmpty(_value?.ToString()))
            {
                return Color.Default;
            }
            return Color.Black;
        }

        /// <summary>
        /// Metodo del evento del boton Guardar.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void EventSave(object sender, EventArgs e)
        {
            // Nothing happens unless the storage permission request succeeds.
            if(await PermissionRequester.Storage())
            {
                // The table is hidden and IsBusy raised for the duration of the save. Both are
                // restored at the end whatever the outcome.
                this.tablaDatosPersonales.IsVisible = false;
                IsBusy = true;
                // The validator replaces the whole error list. IsValidDisponibilidad must run
                // after it, because otherwise its message would be discarded.
                Services.Data.datosPersonales.listaErrores = ValidateObject<DatoPersonal>.ValidateFromListRequired(Services.Data.datosPersonales, isRequiredList);
                IsValidDisponibilidad();
                if (Services.Data.datosPersonales.listaErrores.Count == 0)
                {
                    // CleanProperties runs only when there are no errors, and its result becomes
                    // the new error list, so anything it returns blocks the save.
                    Services.Data.datosPersonales.listaErrores = ValidateObject<DatoPersonal>.CleanProperties(Services.Data.datosPersonales, isRequiredList);
                }
                if (Services.Data.datosPersonales.listaErrores.Count == 0)
                {
                    // A result of zero or more counts as success. The save is scoped to app.sede.
                    if (await Services.Data.SaveDatosPersonales(app.sede) >= 0)
                    {
                        // After a successful save, the same snapshot reset as in the constructor
                        // runs, making the saved state the new baseline.
                        Services.Data.datosPersonales.unSavedChanges = false;
                        if (Application.Current.Properties.ContainsKey("itemOriginal"))
                        {
                            Application.Current.Properties.Remove("itemOriginal");
                        }

                        PropertyCopier<DatoPersonal, DatoPersonal>
                            .Copy(Services.Data.datosPersonales, _itemOriginal);
                        Application.Current.Properties.Add("itemOriginal", JsonConvert.SerializeObject(_itemOriginal));
                    }
                    else
                    {
                        // On failure the error list is still empty, so only this alert is shown
                        // and no validation messages.
                        await this.DisplayAlert(AppResources.msgError, AppResources.msgErrorInsertando + Environment.NewLine + Resources.Resources_DatosPersonales.msgErrorComprobarDatosReales, AppResources.msgVale);
                    }
                }
                if (Services.Data.datosPersonales.listaErrores.Count > 0)
                {
                    // Validation messages, including the availability one, are shown together
                    // through CrudService.
                    await CrudService<DatoPersonal, ObservableCollection<DatoPersonal>>.ShowErrorFromValidate(Services.Data.datosPersonales.listaErrores);
                }
                IsBusy = false;
                this.tablaDatosPersonales.IsVisible = true;
            }
        }

        /// <summary>
        /// Returns true, so the back press is consumed and the page stays open. Because this
        /// override cannot await, the confirmation dialog is scheduled on the main thread.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await this.DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower());
                if (result == true)
                {
                    // A yes answer closes the app only on Android, through IAndroidMethods. On
                    // other platforms the answer has no effect.
                    if (Device.RuntimePlatform == "Android")
                    {
                        DependencyService.Get<IAndroidMethods>().CloseApp();
                    }
                }
            });
            return true;
        }
        private void IsValidDisponibilidad()
        {
            // Adds an error only when all eleven availability flags are false; one true flag is
            // enough. It needs listaErrores to be set already, which EventSave does right before
            // calling it.
            if (!Services.Data.datosPersonales.djc && 
                !Services.Data.datosPersonales.dmj && 
                !Services.Data.datosPersonales.des && 
                !Services.Data.datosPersonales.dfs && 
                !Services.Data.datosPersonales.dtm && 
                !Services.Data.datosPersonales.dtt && 
                !Services.Data.datosPersonales.dtn && 
                !Services.Data.datosPersonales.dtp && 
                !Services.Data.datosPersonales.ddiassueltos && 
                !Services.Data.datosPersonales.dverano && 
                !Services.Data.datosPersonales.dnavidad)
            {
                Services.Data.datosPersonales.listaErrores.Add(Resources.Resources_DatosPersonales.msgErrorDisponibilidad.ToLower());
            }
        }

        /// <summary>
        /// Saves the record with the same busy handling, success snapshot and failure alert as
        /// EventSave, but without the permission request or validation.
        /// </summary>
        private async void UpperDatosPersonalesStrings()
        {
            this.tablaDatosPersonales.IsVisible = false;
            IsBusy = true;
            if (await Services.Data.SaveDatosPersonales(app.sede) >= 0)
            {
                Services.Data.datosPersonales.unSavedChanges = false;
                if (Application.Current.Properties.ContainsKey("itemOriginal"))
                {
                    Application.Current.Properties.Remove("itemOriginal");
                }

                PropertyCopier<DatoPersonal, DatoPersonal>
                    .Copy(Services.Data.datosPersonales, _itemOriginal);
                Application.Current.Properties.Add("itemOriginal", JsonConvert.SerializeObject(_itemOriginal));
            }
            else
            {
                await this.DisplayAlert(AppResources.msgError, AppResources.msgErrorInsertando + Environment.NewLine + Resources_DatosPersonales.msgErrorComprobarDatosReales, AppResources.msgVale);
            }
            IsBusy = false;
            this.tablaDatosPersonales.IsVisible = true;
        }

        /// <summary>
        /// Treats empty text, or text containing "sin" in any letter case, as "not specified". For
        /// example, "Sin especificar" sets both amounts to 0, resets both labels and returns true.
        /// </summary>
        private bool CheckExpectativasSinEspecificar(string text)
        {
            try
            {
                if(string.IsNullOrEmpty(text) || text.ToLower().IndexOf("sin") > -1)
                {
                    Services.Data.datosPersonales.brutoAnual = 0;
                    Services.Data.datosPersonales.brutoHora = 0;
                    this._brutoAnual.Text = "sin especificar";
                    this._brutoHora.Text = "sin especificar";
                    return true;
                }
            }
            catch(Exception ex)
            {
                // If either salary entry is null, setting its text throws after both amounts are
                // already 0. The method then returns false, and the caller goes on to parse the
                // text.
                return false;
            }
            return false;
        }

        /// <summary>
        /// Formats a stored amount as "&gt;= N €" with a thousands dot, or returns "sin
        /// especificar" when there is nothing to show.
        /// </summary>
        private string GetLabelTextBrutoAnualHora(string num)
        {
            try
            {
                if (!string.IsNullOrEmpty(num) && Convert.ToInt32(num) > 0)
                {
                    // Cuts at the last "0000". For example, "20000" has it at index 1, so "20" +
                    // ".000" gives ">= 20.000 €", and "100000" has it at index 2, giving
                    // "100.000".
                    int index = num.LastIndexOf("0000");
                    if (index > -1)
                    {
                        num = num.Substring(0, index + 1);
                        num += ".000";
                    }
                    else
                    {
                        // With no "0000", cuts at the first "000". For example, "18000" gives
                        // "18.000", while "11" has neither pattern and gives ">= 11 €".
                        index = num.IndexOf("000");
                        if (index > -1)
                        {
                            num = num.Substring(0, index);
                            num += ".000";
                        }
                    }
                    return ">= " + num.ToString() + " €"; 
                }
                // Reached for empty text and for zero or negative values.
                return "sin especificar";
            }
            catch (Exception ex)
            {
                // Text that is not a valid Int32 is returned unchanged.
                return num;
            }
        }
        #endregion
    }
}
