/*
 * Loads licence data from an encrypted text file whose path comes from the Path.Lic app setting.
 * ReadFile decrypts the whole file with Crypto2, and the constructor splits the plain text on '|'
 * and copies each segment into a string property by its position. When the setting, folder or file
 * is missing, the text is empty and every property stays null except IsDemo. OtraCantidad,
 * Reportes, FechaUltimatransaccion and TransactionQuantity are never filled from the file.
 */
using System;
using System.Configuration;
using System.IO;
using Velretor.Toolkit.Crypto2;

namespace DORRIVIO.ConfigurationTool.Infrastructure.Key
{
    public class Licence
    {
        /// <summary>
        /// Member order is the segment order in the decrypted text, and each value's integer is the
        /// array index. For example, Clave is 11, so the twelfth segment becomes DBPassword.
        /// Inserting or reordering members shifts every later field.
        /// </summary>
        private enum EstructuraArchivo
        {
            Cabecera,
            CodigoInterno,
            CodigoExterno,
            Aplicacion,
            Fecha,
            CantLicencias,
            Empresa,
            OtraCantidad,
            Reportes,
            IsDemo,
            FechaVencimientoDemo,
            Clave,
            Field1,
            Field2,
            Field3,
            Field4,
            Field5,
            Field6,
            Field7,
            Field8,
            Field9,
            Field10
        }
        private const char FileSeparator = '|';
        private const char ReportSeparator = ','; 

        private const string GcNo = "N";
        private const string GcSi = "Y";

        public Licence()
        {
            // Set before parsing so that a licence without a file still reads "N". Parsing
            // overwrites it.
            IsDemo = "N";

            string strInfoArchivo = ReadFile();
            if (strInfoArchivo != string.Empty)
            {
                // The text needs at least 22 segments, indexes 0 to 21. Fewer throws
                // IndexOutOfRangeException, and extra segments are ignored.
                string[] vec = strInfoArchivo.Split(FileSeparator);

                Cabecera = vec[(int)EstructuraArchivo.Cabecera];
                Aplicacion = vec[(int)EstructuraArchivo.Aplicacion];

                CantidadLicencias = vec[(int)EstructuraArchivo.CantLicencias];
                CodigoExterno = vec[(int)EstructuraArchivo.CodigoExterno];
                CodigoInterno = vec[(int)EstructuraArchivo.CodigoInterno];
                DBPassword = vec[(int)EstructuraArchivo.Clave];
                Empresa = vec[(int)EstructuraArchivo.Empresa];
                Fecha = vec[(int)EstructuraArchivo.Fecha];
                IsDemo = vec[(int)EstructuraArchivo.IsDemo];
                FechaVencimientoDemo = vec[(int)EstructuraArchivo.FechaVencimientoDemo];
                Field1 = vec[(int)EstructuraArchivo.Field1];
                Field2 = vec[(int)EstructuraArchivo.Field2];
                Field3 = vec[(int)EstructuraArchivo.Field3];
                Field4 = vec[(int)EstructuraArchivo.Field4];
                Field5 = vec[(int)EstructuraArchivo.Field5];
                Field6 = vec[(int)EstructuraArchivo.Field6];
                Field7 = vec[(int)EstructuraArchivo.Field7];
                Field8 = vec[(int)EstructuraArchivo.Field8];
                Field9 = vec[(int)EstructuraArchivo.Field9];
                Field10 = vec[(int)EstructuraArchivo.Field10];
            }
        }

        public string Cabecera { get; set; }
        public string CodigoInterno { get; set; }
        public string CodigoExterno { get; set; }
        public string Aplicacion { get; set; }
        public string Fecha { get; set; }
        public string CantidadLicencias { get; set; }
        public string Empresa { get; set; }
        public string OtraCantidad { get; set; }
        public string Reportes { get; set; }
        public string IsDemo { get; set; }
        public string FechaVencimientoDemo { get; set; }

        public string DBPassword { get; set; }
        public string Field1 { get; set; }
        public string Field2 { get; set; }
        public string Field3 { get; set; }
        public string Field4 { get; set; }
        public string Field5 { get; set; }
        public string Field6 { get; set; }
        public string Field7 { get; set; }
        public string Field8 { get; set; }
        public string Field9 { get; set; }
        public string Field10 { get; set; }

        public DateTime FechaUltimatransaccion { get; set; }
        public int TransactionQuantity { get; set; }

        private static string ReadFile()
        {
            // A missing Path.Lic key yields null, which the overload below turns into an empty
            // string.
            return ReadFile(ConfigurationManager.AppSettings["Path.Lic"]);
        }

        private static string ReadFile(string pathLic)
        {
            try
            {
                Crypto2 c = new Crypto2();

                // A null or empty path returns an empty string before any file is opened.
                if (string.IsNullOrEmpty(pathLic))
                { return string.Empty; }
                StreamReader lector = new StreamReader(pathLic);
                string cTexto = lector.ReadToEnd();
                // The whole file content is decrypted as one string before it is split.
                cTexto = c.Decrypt(cTexto);
                lector.Close();
                return cTexto;
            }
            catch (DirectoryNotFoundException ex)
            {
                // Only a missing directory or file counts as no licence. Other I/O or decryption
                // errors propagate to the caller of the constructor.
                return string.Empty;
            }
            catch (FileNotFoundException ex)
            {
                return string.Empty;
            }
        }
    }
}
