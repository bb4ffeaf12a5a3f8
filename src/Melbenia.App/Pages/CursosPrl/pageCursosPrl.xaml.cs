/*
 * Tabbed page that loads the user's available courses, sorts them into unsigned, signed and
 * company lists, and shows one tab per list. The constructor starts InitList, which puts up a
 * loading tab and calls Data.LoadCursosPrlDisponibles. After a zero result or an exception it
 * tries again, up to three attempts in all, and then builds the tabs from whatever
 * Data.cursosPrlDisponibles holds. The attempt counter and the three list fields are shared by
 * these methods. Pressing back asks the user to confirm leaving the app.
 */
using Melbenia.App.Helpers;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages.CursosPrl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageCursosPrl : CustomRenderers.ExtendedTabbedPage
	{
        /// <summary>
        /// Counts failed load attempts; it is reset only in OnButtonClicked.
        /// </summary>
        private int _errorLoading = 0;
        App app = Application.Current as App;
        /// <summary>
        /// These lists are reassigned only when the loaded data is non-empty, so an empty reload
        /// keeps the previous contents.
        /// </summary>
        private List<Model.CursoPrl> _sinFirmarList = new List<Model.CursoPrl>();
        private List<Model.CursoPrl> _firmadosList = new List<Model.CursoPrl>();
        private List<Model.CursoPrl> _empresaList = new List<Model.CursoPrl>();

        public pageCursosPrl ()
		{
			InitializeComponent ();
			InitList ();
		}

        private async void InitList()
        {
            try
            {
                // Clears the current tabs so the loading page is the only child while data loads.
                RemoveChildren();

                pageLoading pageLoading = new Pages.pageLoading(true);
                Children.Add(pageLoading);
                BindingContext = pageLoading;

                // Continues only when the load reports more than zero courses; zero is treated as
                // a failure.
                if (await Data.LoadCursosPrlDisponibles(Data.datosPersonales.email, Data.datosPersonales.codcv, app.sede) > 0)
                {
                    GetListCursosPrlByFirma();
                }
                else
                {
                    // Trace: the first and second failures set the counter to 1 and 2, and each
                    // triggers a retry. The third failure sets it to 3, so the tabs are built with
                    // whatever data exists. The recursive call is not awaited.
                    _errorLoading++;
                    if (_errorLoading < 3)
                        InitList();
                    else
                        GetListCursosPrlByFirma();
                }
            }
            catch (Exception ex)
            {
                // An exception during loading takes the same retry path as an empty result.
                _errorLoading++;
                if (_errorLoading < 3)
                    InitList();
                else
                    GetListCursosPrlByFirma();
            }
        }
        private void OnButtonClicked(object sender, EventArgs e)
        {
            // Resetting the counter gives this new request its own three attempts.
            _errorLoading = 0;
            InitList();
        }

        private void GetListCursosPrlByFirma()
        {
            try
            {
                RemoveChildren();

                pageLoading pageLoading = new Pages.pageLoading(true);
                Children.Add(pageLoading);

                // Cursos pendientes de firmar
                if (Data.cursosPrlDisponibles != null && Data.cursosPrlDisponibles.Count > 0)
                {
                    // Only types Cursos, Otros and EquiposTrabajo are kept, and items with the
                    // highest obligatorio values come first. The signed list below uses the same
                    // filter and order.
                    _sinFirmarList = Data.cursosPrlDisponibles.Where(c => !c.firmado && (c.tipo == (int)Constantes.TipoCursosPrl.Cursos || c.tipo == (int)Constantes.TipoCursosPrl.Otros || c.tipo == (int)Constantes.TipoCursosPrl.EquiposTrabajo)).OrderByDescending(c => c.obligatorio).ToList();

                    // Cursos firmados
                    _firmadosList = Data.cursosPrlDisponibles.Where(c => c.firmado && (c.tipo == (int)Constantes.TipoCursosPrl.Cursos || c.tipo == (int)Constantes.TipoCursosPrl.Otros || c.tipo == (int)Constantes.TipoCursosPrl.EquiposTrabajo)).OrderByDescending(c => c.obligatorio).ToList();

                    // Cursos empresa
                    _empresaList = Data.cursosPrlDisponibles.Where(c => c.tipo == (int)Constantes.TipoCursosPrl.Empresas).ToList();
                }
            }
            catch (Exception ex)
            {

            }
            // Runs even if filtering threw, so the tabs show whatever the lists last held.
            InitTabs();
        }

        private void InitTabs()
        {
            RemoveChildren();
            // The unsigned and signed tabs are always added, even when empty. The company tab is
            // added only when it has items.
            Children.Add(new pageCursosPrlList(_sinFirmarList, Resources_CursosPrl.titleCursosPrlSinFirmar, Resources_CursosPrl.txtCursosObligatoriosNaranja, Resources_CursosPrl.iconSinFirmar, Resources_CursosPrl.txtCursosEnGris));
            Children.Add(new pageCursosPrlList(_firmadosList, Resources_CursosPrl.titleCursosPrlFirmados, Resources_CursosPrl.txtListCursosFirmados, Resources_CursosPrl.iconFirmados, string.Empty));
            if (_empresaList != null && _empresaList.Count > 0)
                Children.Add(new pageCursosPrlList(_empresaList, Resources_CursosPrl.titleCursosPrlEmpresa, Resources_CursosPrl.txtListCursosEmpresa, Resources_CursosPrl.iconEmpresa, string.Empty));
        }

        public void RemoveChildren()
        {
            try
            {
                // The count is captured first because Children shrinks on every removal, so index
                // 0 is removed that many times.
                var childrenCount = Children.Count;
                //retiro todosl os tabs
                for (int i = 0; i < childrenCount; i++)
                {
                    Children.RemoveAt(0);
                }
            }
            catch (Exception ex)
            {

            }
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // The override cannot await, so the confirmation dialog is queued on the main thread.
            // Returning true marks the press as handled.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()))
                {
                    // Closing happens only on Android; on other platforms, answering yes does
                    // nothing.
                    if (Device.RuntimePlatform == "Android")
                        DependencyService.Get<IAndroidMethods>().CloseApp();
                }
            });
            return true;
        }

        private async void ConfirmCloseApp()
        {
            // Shows the same exit prompt as OnBackButtonPressed, but awaits it directly.
            if (await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()))
            {
                if (Device.RuntimePlatform == "Android")
                    DependencyService.Get<IAndroidMethods>().CloseApp();
            }
        }
    }
}
