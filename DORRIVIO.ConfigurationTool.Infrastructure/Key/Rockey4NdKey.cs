using System;
using System.Runtime.InteropServices;

namespace DORRIVIO.ConfigurationTool.Infrastructure.Key
{
    /// <summary>
    /// Presence check for a Rockey4ND dongle through the native Rockey4ND.dll. Only RY_FIND is
    /// issued here.
    /// </summary>
    public class Rockey4NdKey : IKey
    {
        #region Parámetros de Llamado

        public const ushort INST_ERROR_SUCCESS = 0;		//Install Return Value
        public const ushort INST_ERROR_PARAMETER = 1;
        public const ushort INST_ERROR_COPYFILE = 2;
        public const ushort INST_ERROR_NTREGISTRY = 3;
        public const ushort INST_ERROR_NTSTART = 4;
        public const ushort INST_ERROR_OPENINF = 5;
        public const ushort INST_ERROR_NONEEDINSTALL = 6;

        public const ushort RY_FIND = 1;					//Find Rockey
        public const ushort RY_FIND_NEXT = 2;				//Find Next Rockey

        public const ushort RY_OPEN = 3;					//Open Rockey
        public const ushort RY_CLOSE = 4;					//Close Rockey

        public const ushort RY_READ = 5;					//Read Rockey
        public const ushort RY_WRITE = 6;					//Write Rockey

        public const ushort RY_RANDOM = 7;					//Get Rockey Random Number
        public const ushort RY_SEED = 8;					//Set Seed for Caculate
        public const ushort RY_WRITE_USERID = 9;			//Write User-ID
        public const ushort RY_READ_USERID = 10;			//Read User-ID
        public const ushort RY_SET_MOUDLE = 11;				//Set Encrypt Moudle
        public const ushort RY_CHECK_MOUDLE = 12;			//Check Encrypt Moudle
        public const ushort RY_WRITE_ARITHMETIC = 13;		//Write Arithmetic

        public const ushort RY_CALCULATE1 = 14;				//Calcute Response 1
        public const ushort RY_CALCULATE2 = 15;				//Calcute Response 2
        public const ushort RY_CALCULATE3 = 16;				//Calcute Response 3

        public const ushort RY_DECREASE = 17;				//Decrease

        #endregion

        /// <summary>
        /// Método que comprueba la llave legal
        /// </summary>
        /// <param name="function">RY_FIND y se este llamado tiene éxito se considera la llave presente</param>
        /// <param name="handle">Trae el manejador(Windows Handle) del Dispositivo</param>
        /// <param name="lp1">Es el LPT Port</param>
        /// <param name="lp2">No se utiliza(dejar siempre 0)</param>
        /// <param name="p1">SUPER_PASSWORD_1 16-bit Super Password</param>
        /// <param name="p2">SUPER_PASSWORD_2 16-bit Super Password</param>
        /// <param name="p3">16-bit User Password</param>
        /// <param name="p4">No se utiliza(dejar siempre 0)</param>
        /// <param name="buffer">Buffer de Datos que trae el Device</param>
        /// <returns>
        /// 0............success,
        /// 1..........rockey not found,
        /// 2..........pass word wrong,
        /// 3 .........set LPT port wrong,
        /// 4 .........invalid handle,
        /// 5 .........ammout exceeded,
        /// 6 .........invalid  func parameter,
        /// 7 .........can't find more Rockey
        /// </returns>
        [DllImport("Rockey4ND.dll", EntryPoint = "Rockey")]
        private static extern ushort Rockey(ushort function, out ushort handle, out uint lp1, out uint lp2,
                                            out ushort p1, out ushort p2, out ushort p3, out ushort p4, ref byte buffer);

        /// <summary>
        /// Probes the device once at construction, so InternalCode is filled before first use when
        /// a dongle is attached.
        /// </summary>
        public Rockey4NdKey()
        {
            CheckKey();
        }

        private ushort p1 = 0x4D10;
        private ushort p2 = 0x8D8E;
        private ushort p3 = 0xBDDB;
        private ushort p4 = 0x8E82;


        /// <summary>
        /// Every read re-probes the device, so unplugging the dongle is seen on the next access.
        /// </summary>
        public bool IsKeyPresent
        {
            get
            {
                CheckKey();
                return isKeyPresent;
            }
            private set
            {
                isKeyPresent = value;
            }
        }

        public string InternalCode { get; set; }

        private bool isKeyPresent;

        /// <summary>
        /// Treats any non-zero return from the native call as "no key". The return code is compared
        /// to INST_ERROR_SUCCESS, which is 0, the same value as the call's own success code.
        /// </summary>
        private void CheckKey()
        {
            ushort handle;
            uint lp1, lp2;
            // The native side writes through a reference to buffer[0], so the whole 1024-byte
            // array must exist and stay the only buffer passed.
            byte[] buffer = new byte[1024];
            // p1 to p4 are passed as out, so each call overwrites these fields with whatever the
            // library writes back. The next probe sends those returned values, not the initial
            // ones.
            ushort res = Rockey(Rockey4NdKey.RY_FIND, out handle, out lp1, out lp2, out p1, out p2, out p3, out p4, ref buffer[0]);
            if (res != Rockey4NdKey.INST_ERROR_SUCCESS)
            {
                IsKeyPresent = false;
                return;
            }
            IsKeyPresent = true;
            // Hex form of lp1, for example 255 becomes "FF". It is set only on success, so after a
            // failed probe it keeps the earlier value.
            InternalCode = lp1.ToString("X");
        }
    }
}
