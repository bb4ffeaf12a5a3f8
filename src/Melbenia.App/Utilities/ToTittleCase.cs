using System;
using System.Linq;

namespace Melbenia.App.Utilities
{
    public class ToTittleCase
    {
        /// <summary>
        /// Upper-cases the whole text, splits it on single spaces and re-cases each word. Any
        /// exception returns the input unchanged. For example, "JEFE DE OBRA" becomes "Jefe de
        /// Obra".
        /// </summary>
        public static string GetText(string s)
        {
            try
            {
                if (s == null || string.IsNullOrEmpty(s)) return s;
                //Dividimos la cadena en palabras
                var split = s.ToUpper().Split(' ');

                //Lista de palabras que no se deben poner con mayúscula            
                var noTittleCase = new[] { "A", "E", "I", "(EX", "DE", "DEL", "EL", "LA", "LOS", "LAS", "UN", "UNO", "UNA", "Y", "PERO", "TAMBIEN", "O", "PARA", "SI" };
                //Lista de palabras que deben ir todo en mayUsculas
                var todoMayUsculas = new[] { "UK", "USA", "US", "BBC", "TV" };

                // The first word is never lowercased, even if it is in noTittleCase. "DE ..."
                // becomes "De ...".
                if (todoMayUsculas.Contains(split[0]))
                {
                    //Realiza la comparación con la primera palabra evitando que aparezcan palabras con tildes no deseadas
                    split[0] = split[0].ToUpper();
                }
                else
                {
                    //Capitalización de todas las palabras menos la sigueinte. del, de, un, y, para ...
                    split[0] = ToPascalCase(split[0]);
                }

                // Repeated spaces leave empty entries. ToPascalCase keeps them empty, so Join
                // restores the original spacing.
                for (int i = 1; i < split.Length; i++)
                {
                    if (noTittleCase.Contains(split[i]))
                    {
                        //Realiza la comparación con el resto de palabras evitando que aparezcan palabras con tildes no deseadas
                        split[i] = split[i].ToLower();
                    }
                    else if (todoMayUsculas.Contains(split[i]))
                    {
                        //Realiza la comparación con el resto de palabras evitando que aparezcan palabras con tildes no deseadas
                        split[i] = split[i].ToUpper();
                    }
                    else
                    {
                        //Capitalización de todas las palabras menos la sigueinte. del, de, un, y, para ...
                        split[i] = ToPascalCase(split[i]);
                    }
                }
                // Runs after the word pass, so a letter after '-', '/' or '(' is raised even if
                // the pass lowercased it.
                return SpecialCharacter(string.Join(" ", split));
            }
            catch (Exception)
            {
                return s;
            }
        }
        /// <summary>
        /// Returns an empty string, never null, for null or empty input.
        /// </summary>
        public static string ToPascalCase(string s)
        {
            if (!string.IsNullOrEmpty(s))
                return s.Substring(0, 1).ToUpper() + s.Substring(1).ToLower();
            return string.Empty;
        }
        //Controla si la cadena tiene un "-" y en ese caso pone en mayúscula la siguiente letra
        public static string SpecialCharacter(string str)
        {
            // Only the first '-', the first '/' and the first '(' are handled, each only when it
            // is not the first character and a character follows it. "Mozo-almacén" becomes
            // "Mozo-Almacén".
            try
            {
                var indiceGuion = str.IndexOf('-');
                if (indiceGuion > 0 && str.Length > indiceGuion + 1)
                {
                    var s = str.ToCharArray();
                    s[indiceGuion + 1] = char.ToUpper(str[indiceGuion + 1]);
                    str = new string(s);
                }

                var indiceBarra = str.IndexOf("/");
                if (indiceBarra > 0 && str.Length > indiceBarra + 1)
                {
                    var s = str.ToCharArray();
                    s[indiceBarra + 1] = char.ToUpper(str[indiceBarra + 1]);
                    str = new string(s);
                }

                var indiceAbreParentesis = str.IndexOf("(");
                if (indiceAbreParentesis > 0 && str.Length > indiceAbreParentesis + 1)
                {
                    var s = str.ToCharArray();
                    s[indiceAbreParentesis + 1] = char.ToUpper(str[indiceAbreParentesis + 1]);
                    str = new string(s);
                }

                return str;
            }
            catch (Exception)
            {
                return str;
            }
        }
    }
}
