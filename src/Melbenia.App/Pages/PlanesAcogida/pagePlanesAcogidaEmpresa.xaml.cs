/*
 * Shows the company-type PRL courses as a tab page and opens the options page for the course the
 * user picks. The constructor uses the shared Data.cursosPrlDisponibles list when it already has
 * items; otherwise it loads it through InitList, but only when Data.usuario is set.
 * GetListCursosPrlByTipo filters that shared list and either binds the result or swaps the list
 * view for the empty label. The button restarts loading with a fresh attempt count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbenia.App.Services;
using Melbenia.App.Resources;
using Melbenia.App.Model;

using Melbenia.App.Helpers;
using Melbenia.App.CustomRenderers;
using Melbenia.App.Pages.CursosPrl;

namespace Melbenia.App.Pages.PlanesAcogida
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pagePlanesAcogidaEmpresa : ContentPage, ITabPage
    {
        public string TabIcon { get { return Resources_PlanesAcogida.iconPlanesAcogidaEmpresa; } }
        public string SelectedTabIcon { get { return Resources_PlanesAcogida.iconPlanesAcogidaEmpresa; } }
        App app = Application.Current as App;
        private List<CursoPrl> _cursosPrlList = new List<CursoPrl>();


        /// <summary>
        /// Counts failed loads in the current round; InitList stops retrying when it reaches 4.
        /// </summary>
        private int _errorLoading;

        public pagePlanesAcogidaEmpresa()
        {
            InitializeComponent();
            if (Data.cursosPrlDisponibles != null && Data.cursosPrlDisponibles.Count > 0)
            {
                GetListCursosPrlByTipo();
            }
            else
            {
                _errorLoading = 0;
                if (Data.usuario != null)
                {
                    InitList();
                }
            }
        }

        /// <summary>
        /// A negative result counts as a failure. With the count starting at 0, failures raise it
        /// to 1, 2 and 3 with a retry after each, so there are four attempts in all. After the
        /// fourth failure the count is 4 and the page shows whatever the shared list holds.
        /// </summary>
        async void InitList()
        {
            var result = await Data.LoadCursosPrlDisponibles(Data.datosPersonales.email, Data.datosPersonales.codcv, Data.usuario.sede);
            if (result >= 0)
            {
                GetListCursosPrlByTipo();
            }
            else
            {
                _errorLoading++;
                if (_errorLoading < 4)
                {
                    InitList();
                }
                else
                {
                    GetListCursosPrlByTipo();
                }
            }
        }

        private void OnButtonClicked(object sender, EventArgs e)
        {
            // Without this reset, a count left at 4 would allow only one attempt per click.
            _errorLoading = 0;
            InitList();
        }

        private void GetListCursosPrlByTipo()
        {
            try
            {
                // When the shared list is empty, _cursosPrlList keeps its previous contents, which
                // start as an empty list.
                if (Data.cursosPrlDisponibles != null && Data.cursosPrlDisponibles.Count > 0)
                {
                    _cursosPrlList = Data.cursosPrlDisponibles.Where(c => c.tipo == (int)Constantes.TipoCursosPrl.Empresas).ToList();
                }

                if (_cursosPrlList != null && _cursosPrlList.Count > 0)
                {
                    listViewItems.ItemsSource = _cursosPrlList;
                }
                else
                {
                    listViewItems.IsVisible = false;
                    labelNoList.IsVisible = true;
                }
            }
            catch (Exception)
            {

            }
        }

        private async void GoButton_Clicked(object sender, EventArgs e)
        {
            // Each row's button carries its CursoPrl in CommandParameter.
            var cursoPrl = (sender as Button).CommandParameter as CursoPrl;
            await Navigation.PushAsync(new pageCursoPrlOpciones(cursoPrl));
        }
    }
}
