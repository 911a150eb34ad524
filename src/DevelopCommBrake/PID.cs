namespace DevelopCommBrake
{
    /// <summary>
    /// PID-konstanten
    /// </summary>
    struct PID_Konstanten
    {
        /// <summary>
        /// Proportionale-konstante
        /// </summary>
        public double pK { get; set; }
        /// <summary>
        /// integrative-konstante
        /// </summary>
        public double iK { get; set; }
        /// <summary>
        /// differenzelle-konstante
        /// </summary>
        public double dK { get; set; }
        /// <summary>
        /// Setup PID-Konstanten
        /// </summary>
        /// <param name="pK">proportionaler Anteil<</param>
        /// <param name="iK">integrativer Anteil</param>
        /// <param name="dK">differentieller Anteil</param>
        public void Config(decimal pK, decimal iK, decimal dK)
        {
            // Gains come in as decimal, as from numeric inputs, and are stored as double for the
            // calculation.
            this.pK = (double)pK;
            this.iK = (double)iK;
            this.dK = (double)dK;
        }
    }
    /// <summary>
    /// PID-Regler
    /// P: Proportional
    /// I: Integrates
    /// D: Differential
    /// </summary>
    class PID
    {
        /// <summary>
        /// PID-Konstanten bei niedrigem Ist-wert
        /// </summary>
        public PID_Konstanten PIDconst_low;
        /// <summary>
        /// PID-Konstanten bei hohem Ist-wert
        /// </summary>
        public PID_Konstanten PIDconst_high;

         /// <summary>
        /// Zurücksetzen des Regel-Zustands, schaltet den I-anteil ab, im Zustand vor so
        /// wie der bisher aufgelaufene Fehlerwert
        /// </summary>
        public void Reset()
        {
            // The integral sum and the last error are cleared. The selected gain set and the
            // configured gains stay as they are.
            I_sum = 0;
            E_last = 0;
        }

        /// <summary>
        /// Fehlermemorie
        /// </summary>
        private double I_sum;

        /// <summary>
        /// Regelfehler des letzten Aufrufs
        /// </summary>
        private double E_last;
        
        /// <summary>
        /// Berechnet den neuen Regelwert
        /// </summary>
        /// <param name="istValue">aktueller schätzwert</param>
        /// <param name="sollValue">angestrebter Wert</param>
        /// <returns>Stellgröße</returns>
        internal double Calculate(decimal istValue, decimal sollValue)
        {
            //Bereich der PID-Konstanten Festlegen
            PID_Konstanten pID_Konstanten;
            // The error is positive below the setpoint and zero or negative at or above it. This
            // chooses the gain set: being exactly on the setpoint uses the high set.
            if (istValue < sollValue)
            {
                pID_Konstanten = PIDconst_low;
            }
            else
            {
                pID_Konstanten = PIDconst_high;
            }
            //Regelfehler
            double E = (double)(sollValue - istValue);
            var Pwert = pID_Konstanten.pK * E;
            // Example: setpoint 10 and actual 8 give E = 2. With pK 1 and iK 0.5 this adds Pwert
            // 2, and I_sum grows by 1 on this call.
            var Iwert =  pID_Konstanten.iK * E ;
            // Dwert is dK times the change of the error since the last call.
            var Dwert = pID_Konstanten.dK  * (E - E_last);
            E_last = E;
            // I_sum builds up across calls with whichever gain set is active on each call. It
            // keeps growing until Reset() is called.
            I_sum += Iwert;
            return Pwert + I_sum + Dwert;
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        public PID()
        {
        }
        /// <summary>
        /// Initial Setup der PID-Parameter für niedrige Ist-werte
        /// </summary>
        /// <param name="pK">P-Anteil</param>
        /// <param name="iK">I-anteil</param>
        /// <param name="dK">D-Anteil</param>
        public void Config_Low(decimal pK, decimal iK, decimal dK)
        {
            PIDconst_low.Config(pK, iK, dK);
        }
        /// <summary>
        /// Initial Setup der PID-Parameter für hohe Ist-werte
        /// </summary>
        /// <param name="pK">P-Anteil</param>
        /// <param name="iK">I-anteil</param>
        /// <param name="dK">D-Anteil</param>
        public void Config_High(decimal pK, decimal iK, decimal dK)
        {
            PIDconst_high.Config(pK, iK, dK);
        }
    }
}
