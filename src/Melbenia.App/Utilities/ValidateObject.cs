/*
 * Validates objects of any class by reflection over the public properties of TObject, returning a
 * list of readable error messages instead of throwing. Validate treats every int and string
 * property as required and writes trimmed strings back. ValidateFromListRequired requires only the
 * named properties, then applies format rules to filled fields matched by name, and
 * CleanProperties only normalizes values. Both validators add date checks when the item's runtime
 * type is Experiencia. Empty-field messages pair the uppercased display name from
 * ResourceValueOfProperty with the lowercased msgGeneralCampoVacio.
 */
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Generic over the class being validated; all members are static.
    /// </summary>
    public class ValidateObject<TObject> where TObject : class
    {
        // Validar el objeto completo marcando que todos son obligatorios
        public static List<string> Validate(TObject _item)
        {
            var listaErrores = new List<string>();

            //Recuperamos todas la propiedades de la clase
            PropertyInfo[] _properties = typeof(TObject).GetProperties();

            // Properties come from typeof(TObject), so members that exist only on a derived
            // runtime type are not examined.
            foreach (var p in _properties)
            {
                //Si la propiedad es null, cogemos su tipo nullable  
                Type _type = Nullable.GetUnderlyingType(p.PropertyType);

                //Si no es anulable cogemos el tipo de la propiedad
                if (_type == null)
                    _type = p.PropertyType;

                // get the value of property  
                var value = p.GetValue(_item, null);

                // Nullable types are unwrapped first, so int and int? both reach the Int32 case,
                // and any other type code is not checked.
                switch (Type.GetTypeCode(_type))
                {
                    case TypeCode.Int32:
                        // A negative number counts as not filled in, e.g. -1 fails while 0 passes.
                        if (value == null || Convert.ToInt32(value) < 0)
                        {
                            var nombrePropiedadAMostrar = ResourceValueOfProperty.GetValueByTypeObject(_item, p.Name);
                            listaErrores.Add(string.Format("{0} {1}", nombrePropiedadAMostrar.ToString().ToUpper(), AppResources.msgGeneralCampoVacio.ToLower()));
                        }
                        break;
                    case TypeCode.String:
                        // Whitespace-only strings count as empty.
                        if (value == null || string.IsNullOrEmpty(value.ToString().Trim()))
                        {
                            var nombrePropiedadAMostrar = ResourceValueOfProperty.GetValueByTypeObject(_item, p.Name);
                            listaErrores.Add(string.Format("{0} {1}", nombrePropiedadAMostrar.ToString().ToUpper(), AppResources.msgGeneralCampoVacio.ToLower()));
                        }
                        else
                        {
                            // Validate changes the item: a filled, writable string gets its
                            // trimmed value stored back, and a setter that throws is reported with
                            // the raw property name instead of the display name.
                            if (p.CanWrite)
                            {
                                value = value.ToString().Trim();
                                try
                                {
                                    p.SetValue(_item, value);
                                }
                                catch
                                {
                                    listaErrores.Add(String.Format("{0} {1}", p.Name.ToUpper(), AppResources.msgErrorInsertando));
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            //Validamos las propiedades que deben cumplir algún tipo de regla
            //Que las fechas de experiencia laboral tenga sentido
            if (_item.GetType() == typeof(Experiencia))
            {
                // Both dates are read through ToString and reparsed in
                // IsValidFechaEntradaFechaSalida, so both properties must exist on the item.
                var fechaEntrada = GetPropValue(_item, "fechaentrada").ToString();
                var fechaSalida = GetPropValue(_item, "fechasalida").ToString();
                IsValidFechaEntradaFechaSalida(fechaEntrada, fechaSalida, listaErrores);
            }

            return listaErrores;
        }


        public static object GetPropValue(object src, string propName)
        {
            // GetProperty returns null for an unknown name, so a missing property throws
            // NullReferenceException here.
            return src.GetType().GetProperty(propName).GetValue(src, null);
        }


        // Validar el objeto preguntando por las propiedades marcadas como obligatorias
        public static List<string> ValidateFromListRequired(TObject _item, List<string> isRequiredList)
        {
            var listaErrores = new List<string>();

            //Recuperamos todas la propiedades de la clase
            PropertyInfo[] _properties = typeof(TObject).GetProperties();

            foreach (var p in _properties)
            {
                //Si la propiedad es null, cogemos su tipo nullable  
                Type _type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;

                // get the value of property  
                var value = p.GetValue(_item, null);

                // Required names match property names exactly and case-sensitively; unlike
                // Validate, nothing is trimmed or written back.
                if (isRequiredList.IndexOf(p.Name) >= 0)
                {
                    switch (Type.GetTypeCode(_type))
                    {
                        case TypeCode.Int32:
                            if (value == null || Convert.ToInt32(value) < 0)
                            {
                                var nombrePropiedadAMostrar = ResourceValueOfProperty.GetValueByTypeObject(_item, p.Name);
                                listaErrores.Add(string.Format("{0} {1}", nombrePropiedadAMostrar.ToString().ToUpper(), AppResources.msgGeneralCampoVacio.ToLower()));
                            }
                            break;
                        case TypeCode.String:
                            if (value == null || string.IsNullOrEmpty(value.ToString().Trim()))
                            {
                                var nombrePropiedadAMostrar = ResourceValueOfProperty.GetValueByTypeObject(_item, p.Name);
                                listaErrores.Add(string.Format("{0} {1}", nombrePropiedadAMostrar.ToString().ToUpper(), AppResources.msgGeneralCampoVacio.ToLower()));
                            }
                            break;
                        default:
                            break;
                    }
                }


                //Validamos las propiedades que deben cumplir algún tipo de regla
                //Se comprueba que el movil no tenga un formato erroneo
                if (p.Name.Equals("movil") && !string.IsNullOrEmpty(value?.ToString().Trim()))
                {
                    IsValidMovil(value, listaErrores);
                }

                if (p.Name.Equals("telefono") && !string.IsNullOrEmpty(value?.ToString().Trim()))
                {
                    IsValidTelefono(value, listaErrores);
                }

                if (p.Name.Equals("DNINIE") && !string.IsNullOrEmpty(value?.ToString().Trim()))
                {
                    IsValidDNINIE(value, listaErrores);
                }

                if (p.Name.Equals("fechaNacimiento") && !string.IsNullOrEmpty(value.ToString().Trim()))
                {
                    IsValidFechaNacimiento(value, listaErrores);
                }

                if (p.Name.Equals("nSS") && !string.IsNullOrEmpty(value?.ToString().Trim()))
                {
                    IsValidNSS(value, listaErrores);
                }

                if (p.Name.Equals("email") && !string.IsNullOrEmpty(value?.ToString().Trim()))
                {
                    IsValidEmail(value, listaErrores);
                }
            }

            //Validamos las propiedades que deben cumplir alguna regla
            //Que las fechas de experiencia laboral tenga sentido
            if (_item.GetType() == typeof(Experiencia))
            {
                var fechaEntrada = GetPropValue(_item, "fechaentrada").ToString();
                var fechaSalida = GetPropValue(_item, "fechasalida").ToString();
                IsValidFechaEntradaFechaSalida(fechaEntrada, fechaSalida, listaErrores);
            }

            return listaErrores;
        }


        /// <summary>
        /// Normalizes values in place rather than validating them: int values are written back
        /// unchanged and strings are trimmed, with a null Foto replaced by an empty string first.
        /// </summary>
        public static List<string> CleanProperties(TObject _item, List<string> isRequiredList)
        {
            var listaErrores = new List<string>();

            //Recuperamos todas la propiedades de la clase
            PropertyInfo[] _properties = typeof(TObject).GetProperties();

            foreach (var p in _properties)
            {
                //Si la propiedad es null, cogemos su tipo nullable  
                Type _type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;

                // getValue of property  
                var value = p.GetValue(_item, null);

                //Limpiamos la foto which can include null values
                if (p.Name.Equals("Foto") && value == null)
                {
                    value = String.Empty;
                }

                try
                {
                    switch (Type.GetTypeCode(_type))
                    {
                        case TypeCode.Int32:
                            {
                                // A read-only int or string property makes SetValue throw, which
                                // is caught below and reported as an insertion error.
                                p.SetValue(_item, value);
                                break;
                            }
                        case TypeCode.String:
                            {
                                p.SetValue(_item, value?.ToString().Trim());
                                break;
                            }
                        default:
                            break;
                    }
                }
                catch
                {
                    // Messages here use the raw property name, not the resource display name.
                    listaErrores.Add(String.Format("{0} {1}", p.Name.ToUpper(), AppResources.msgErrorInsertando.ToLower()));
                }
            }

            return listaErrores;
        }


        /// <summary>
        /// Requires exactly nine digit characters after trimming, so inner spaces fail, e.g. "600
        /// 000 000".
        /// </summary>
        private static void IsValidMovil(object value, List<string> listaErrores)
        {
            if (value.ToString().Trim().All(char.IsDigit) == false
                || value.ToString().Trim().Length != 9)
                listaErrores.Add((AppResources.msgErrorMovil));
        }


        /// <summary>
        /// Same nine-digit rule as IsValidMovil, with its own message.
        /// </summary>
        private static void IsValidTelefono(object value, List<string> listaErrores)
        {
            if (value.ToString().Trim().All(char.IsDigit) == false
                || value.ToString().Trim().Length != 9)
                listaErrores.Add($"{Resources_DatosPersonales.msgErrorTelefonoNoValido}");
        }


        private static void IsValidFechaNacimiento(object value, List<string> listaErrores)
        {

            // Parsed with the current culture. A birth date later than the same day fifteen years
            // ago fails, while someone turning fifteen today passes.
            if (DateTime.Parse(value.ToString()) > DateTime.Today.AddYears(-15))
            {
                listaErrores.Add($"{Resources_DatosPersonales.msgErrorFechaNacimientoMenorDeEdad.ToLower()}");
            }
        }


        /// <summary>
        /// Requires exactly twelve digit characters after trimming.
        /// </summary>
        private static void IsValidNSS(object value, List<string> listaErrores)
        {
            if (value.ToString().Trim().All(char.IsDigit) == false
                || value.ToString().Trim().Length != 12)
                listaErrores.Add($"{Resources_DatosPersonales.msgErrorNSSNoValido.ToLower()}");
        }


        private static void IsValidDNINIE(object value, List<string> listaErrores)
        {
            // Fewer than eight characters is rejected at once, with no further checks.
            if (value.ToString().Trim().Length < 8)
            {
                listaErrores.Add($" {Resources_DatosPersonales.msgErrorDNINIENoValido.ToLower()} ");
                return;
            }

            var dniniepasaporte = value.ToString().Trim().ToUpper();
            var dniniepasaporteValidado = dniniepasaporte;
            // A ten-character value starting X0 or Y0 loses the 0 after the letter, e.g.
            // "X01234567L" becomes "X1234567L".
            if (dniniepasaporte.Length == 10)
            {
                if (dniniepasaporte.StartsWith("X0") || dniniepasaporte.StartsWith("Y0"))
                {
                    dniniepasaporteValidado = dniniepasaporte.Substring(0, 1) + dniniepasaporte.Substring(2);
                }
            }

            try
            {
                // NumeroNIF receives the normalized value, and only its EsCorrecto and TipoNif
                // results are used.
                NumeroNIF nif = new NumeroNIF(dniniepasaporteValidado);
                if (nif.EsCorrecto)
                {
                    // A valid number can still fail when its type disagrees with the nationality:
                    // ESPAÑA with a NIE type, or any other nationality with a NIF type, adds
                    // msgErrorNacionalidad.
                    if ((Data.datosPersonales.nacionalidad.ToUpper() == "ESPAÑA" && nif.TipoNif.Contains("NIE"))
                        || (Data.datosPersonales.nacionalidad.ToUpper() != "ESPAÑA" && nif.TipoNif.Contains("NIF")))
                    {
                        listaErrores.Add($"{AppResources.msgErrorNacionalidad.ToLower()}");
                    }
                }
                else
                    listaErrores.Add($"{AppResources.msgErrorDNINIE.ToLower()}");
            }
            catch
            {
                // Any exception in this block, including one from NumeroNIF or from a null
                // nacionalidad, is reported as an invalid DNINIE.
                listaErrores.Add($"{AppResources.msgErrorDNINIE.ToLower()}");
            }
        }


        public static void IsValidEmail(object value, List<string> listaErrores)
        {
            if (value.ToString().Trim().Length < 8
                || !Regex.IsMatch(value.ToString().Trim(), @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase)
                ) listaErrores.Add($"{Resources_DatosPersonales.msgErrorEmailNoValido.ToLower()}");
        }


        private static void IsValidFechaEntradaFechaSalida(string fechaEntrada, string fechaSalida, List<string> listaErrores)
        {
            // Dates are parsed with Convert.ToDateTime, and an unparsable string throws here
            // without being caught. A date earlier than eighty years before today is rejected.
            if (DateTime.Compare(Convert.ToDateTime(fechaEntrada), DateTime.Today.AddYears(-80)) < 0)
            {
                listaErrores.Add($"{Resources_Experiencia.msgErrorFechaEntradaNoValida}");
            }

            // The order and future-date checks run only when the exit date passes its own
            // eighty-year check, even if the entry date failed.
            if (DateTime.Compare(Convert.ToDateTime(fechaSalida), DateTime.Today.AddYears(-80)) < 0)
            {
                listaErrores.Add($"{Resources_Experiencia.msgErrorFechaSalidaNoValida}");
            }
            else
            {
                //Si las fechas son correctas las comparamos
                if (DateTime.Compare(Convert.ToDateTime(fechaEntrada), Convert.ToDateTime(fechaSalida)) > 0)
                {
                    // An entry date after the exit date adds an error; equal dates pass.
                    listaErrores.Add($"{AppResources.msgErrorFechaEntradaMayorFechaSalida.ToLower()}");
                }

                // An exit date later than today is rejected, while today itself passes.
                if (DateTime.Compare(Convert.ToDateTime(fechaSalida), DateTime.Today) > 0)
                {
                    listaErrores.Add($"{AppResources.msgErrorFechaSalidaMayorQueHoy.ToLower()}");
                }
            }
        }
    }
}
