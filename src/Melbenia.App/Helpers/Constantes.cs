namespace Melbenia.App.Helpers
{
    public class Constantes
    {
        /// <summary>
        /// Tipos de cursos PRL (CursoPrl.tipo); los de empresa son los planes de acogida
        /// </summary>
        public enum TipoCursosPrl
        {
            Cursos = 1,
            Otros = 2,
            EquiposTrabajo = 3,
            Empresas = 4
        }
    }
}
