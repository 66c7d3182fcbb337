/*
 * Reports a key as present only inside a fixed trial window, checked again on every read of
 * IsKeyPresent.
 */
using System;

namespace DORRIVIO.ConfigurationTool.Infrastructure.Key
{
    public class DemoKey : IKey
    {
        public bool IsKeyPresent
        {
            get { return Valid(); }
        }

        /// <summary>
        /// The result is true only when the current time is strictly after fechaInicio and strictly
        /// before fechaInicio plus PERIODO days. At exactly the start instant, CompareTo returns 0,
        /// so the result is false.
        /// </summary>
        private bool Valid()
        {
            DateTime today = DateTime.Now;
            if (today.CompareTo(fechaInicio) == 1)
            {
                if(DateTime.Now.CompareTo(fechaInicio.AddDays(PERIODO)) == -1)
                {
                    return true;
                }
            }

            return false;
        }

        private const int PERIODO = 15;
        private DateTime fechaInicio = new DateTime(2011, 1, 19);
    }
}
