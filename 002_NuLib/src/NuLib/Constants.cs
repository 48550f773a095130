/*
 * Holds shared TDrob and TComplex constants, each built the first time its property is read, and
 * one shared Random instance.
 */
using System;

namespace NuLib
{
    public class Constants
    {
        /// <summary>
        /// Zero means the value is not built yet, and the matching property replaces it on first
        /// read.
        /// </summary>
        private static TDrob CP = (TDrob)0d;
        private static TComplex EI = (TComplex)0d;
        private static TComplex CPR = (TComplex)0d;

        public static Random random = new Random();
        public static TDrob cp { get { if (CP == (TDrob)0d) { CP = new TDrob(new TDouble(1.375102e6), new TDouble(7.8787541e7)); } return CP; } }
        public static TComplex ei { get { if (EI == (TComplex)0d) { EI = new TComplex(new TDrob(new TDouble(4.77984e6), new TDouble(8.846603e6)), new TDrob(new TDouble(2.158055e6), new TDouble(2.564622e6))); } return EI; } }
        public static TComplex cpr { get { if (CPR == (TComplex)0d) { CPR = new TComplex(new TDrob(new TDouble(8.57374503e8), new TDouble(1.4964008e7)), new TDrob(new TDouble(0d), new TDouble(1d))); } return CPR; } }
    }
}
