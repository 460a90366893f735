/*
 * Rescales a sample's FFT magnitudes into the display scale chosen by name: linear uT, decibels,
 * or a percentage of a frequency-dependent limit curve. masking is the entry point: it fills the
 * sample's scaledFFTdata arrays, switches the active view through setActiveFFTto_Scaled or
 * setActiveFFTto_Unscaled, and in every branch then runs peakSearch, which reads values back
 * through getFFTtotal so the peaks follow the active scale. Each limit curve is built on first
 * request and kept in a static field shared by all samples, as three 1001-entry tables chosen by
 * the sample's BAND. For limit masks, the exposure index is the sum of the peak percentages.
 */
using System;

namespace MagnetometerViewer
{
    internal class Masks
    {
        /// <summary>
        /// Cached limit tables, null until their getter is first called; each then holds three
        /// arrays of 1001 values, for bin arguments n, 10n and 100n.
        /// </summary>
        static double[][] ICNIRP_GP = null;
        static double[][] ICNIRP_OCCUP = null;
        static double[][] CH = null;
        static double[][] D_lowAl = null;
        static double[][] D_highAl = null;
        static double[][] D_limb = null;
        static double[][] EU_lowAl = null;
        static double[][] EU_highAl = null;
        static double[][] EU_limb = null;

        /// <summary>
        /// Any scale name other than "Linear" or "Logarithmic" is treated as a limit mask, so "%"
        /// matches the percentages that masking writes for masks.
        /// </summary>
        public static string getUnit(string scale)
        {
            switch (scale)
            {
                case "Linear":
                    return "uT";
                case "Logarithmic":
                    return "dBuT";
                default:
                    return "%";
            }
        }

        /// <summary>
        /// Greedy peak picker: each pass takes the largest remaining value outside the exclusion
        /// window of every peak already found, so the result is in descending order of the
        /// active-scale value, with ties going to the lowest bin. The result replaces
        /// MS.FFTpeakBins and can hold fewer than maxNrOfPeaks entries, or none.
        /// </summary>
        public static void peakSearch(measurementSample MS, int maxNrOfPeaks, int BinStop)
        {
            double[] ms = new double[MS.FFTdataX.Length];
            // The gate is tested on the linear magnitude (forced below), so the same bins pass
            // whether the display is linear, dB or percent. BAND 0 uses 0.4; every other band uses
            // 0.01.
            double skip = (MS.BAND == 0) ? 0.4 : 0.01;
            for (int n = 0; n < ms.Length; n++)
            {
                if (MS.getFFTtotal(n, true) > skip)
                {
                    // Unforced call, so the stored value is in the active scale; for bin 0 in
                    // Linear this is DCcomponentABS rather than a vector sum of FFT bins.
                    ms[n] = MS.getFFTtotal(n);
                }
                else
                {
                    // Equals the starting maxvalue below, and the comparison is strict, so a
                    // gated-out bin can never be picked.
                    ms[n] = -10000;
                }
            }
            int foundPeaks = 0;
            int[] peakBins = new int[maxNrOfPeaks];
            for (int peaks = 0; peaks < maxNrOfPeaks; peaks++)
            {
                double maxvalue = -10000;
                int bin = -1;
                for (int n = 0; n < ms.Length; n++)
                {
                    if (ms[n] > maxvalue)
                    {
                        bool stop = true;
                        for (int p = 0; p < foundPeaks; p++)
                        {
                            // Open window: with BinStop 5 and a peak at bin 100, bins 96 to 104
                            // are blocked and 95 and 105 stay eligible. The peak bin itself falls
                            // inside its own window, so it is never chosen twice.
                            if (peakBins[p] - BinStop < n && n < peakBins[p] + BinStop)
                            {
                                stop = false;
                                break;
                            }
                        }
                        if (stop)
                        {
                            maxvalue = ms[n];
                            bin = n;
                        }
                    }
                }
                // No eligible bin is left, so later passes would find nothing either.
                if (bin == -1) break;
                peakBins[peaks] = bin;
                foundPeaks++;
            }
            // copy the peaks to the sample
            MS.FFTpeakBins = new int[foundPeaks];
            // Copies only the peaks actually found, trimming the unused tail of peakBins.
            for (int p = 0; p < foundPeaks; p++)
            {
                MS.FFTpeakBins[p] = peakBins[p];
            }
        }
        
        /// <summary>
        /// Callers must have filled FFTdataX/Y/Z, the DC components and BAND first. Each branch
        /// ends in peakSearch, so FFTpeakBins always matches the view that is left active.
        /// </summary>
        public static void masking(measurementSample MS, string scale, string window)
        {
            if (scale == "Linear")
            {
                MS.setActiveFFTto_Unscaled();
                peakSearch(MS, 10, 5);
                return;
            }

            // Reuses the scaled arrays when they already hold this scale and the passed window
            // equals the sample's FFTwindow. This path does not touch exposureIndex, so the value
            // from the earlier masking run stays in place.
            if (scale == MS.scale_scaledFFTdata && window == MS.FFTwindow)
            {
                MS.setActiveFFTto_Scaled();
                peakSearch(MS, 10, 5);
                return;
            }
            else if (scale == "Logarithmic")
            {
                // Bin 0 is skipped. Math.Log10 of a zero magnitude gives negative infinity, and of
                // a negative value gives NaN.
                for (int n = 1; n < MS.FFTdataX.Length; n++)
                {
                    MS.scaledFFTdataX[n] = (20 * Math.Log10(MS.FFTdataX[n]));
                    MS.scaledFFTdataY[n] = (20 * Math.Log10(MS.FFTdataY[n]));
                    MS.scaledFFTdataZ[n] = (20 * Math.Log10(MS.FFTdataZ[n]));
                }
                // Bin 0 copies bin 1 for the per-axis dB arrays. getFFTtotal in Logarithmic mode
                // computes its totals from DCcomponentABS and FFTdata, not from these arrays.
                MS.scaledFFTdataX[0] = MS.scaledFFTdataX[1];
                MS.scaledFFTdataY[0] = MS.scaledFFTdataY[1];
                MS.scaledFFTdataZ[0] = MS.scaledFFTdataZ[1];
                // A dB view has no limit to compare against, so getExposureIndex yields NaN for it
                // in any case.
                MS.exposureIndex = (double.NaN);
                MS.scale_scaledFFTdata = scale;
                MS.setActiveFFTto_Scaled();
                peakSearch(MS, 10, 5);
                return;
            }

            // Limit curve for this band; scale names not known to getMask fall back to the D high
            // table.
            double[] mask = getMask(MS.BAND, scale);

            // Bin 0 uses the absolute DC components, not FFTdata[0]. Example: D high gives 2000000
            // at argument 0, so a 50 uT DC value becomes 100 * 50 / 2000000 = 0.0025 %.
            MS.scaledFFTdataX[0] = 100 * Math.Abs(MS.DCcomponentX) / mask[0];
            MS.scaledFFTdataY[0] = 100 * Math.Abs(MS.DCcomponentY) / mask[0];
            MS.scaledFFTdataZ[0] = 100 * Math.Abs(MS.DCcomponentZ) / mask[0];

            for (int n = 1; n < MS.FFTdataX.Length; n++)
            {
                // Percentage of the limit at this bin. Example: BAND 0, D high, bin 50: limit
                // 420000 / 50 = 8400, so 4.2 uT gives 0.05 %.
                MS.scaledFFTdataX[n] = 100 * MS.FFTdataX[n] / mask[n];
                MS.scaledFFTdataY[n] = 100 * MS.FFTdataY[n] / mask[n];
                MS.scaledFFTdataZ[n] = 100 * MS.FFTdataZ[n] / mask[n];
            }
            MS.scale_scaledFFTdata = scale;
            MS.setActiveFFTto_Scaled();
            peakSearch(MS, 10, 5);
            
            // Must run after peakSearch, since it sums getFFTtotal over the fresh FFTpeakBins,
            // that is, the three-axis vector total of the percentages at each peak.
            MS.exposureIndex = 0;
            foreach (int n in MS.FFTpeakBins) MS.exposureIndex += MS.getFFTtotal(n);
        }
        /// <summary>
        /// Maps each mask name to its lazily built table set; the default branch covers any other
        /// name.
        /// </summary>
        private static double[] getMask(int band, string scale)
        {
            switch (scale)
            {
                case "ICNIRP General Public":
                    return get_ICNIRP_GP(band);
                case "ICNIRP Occupational":
                    return get_ICNIRP_occup(band);
                case "Mask CH":
                    return get_CH(band);
                case "Mask D Low ALs":
                    return get_D_Low(band);
                case "Mask D High ALs":
                    return get_D_High(band);
                case "Mask D Limb ALs":
                    return get_D_Limb(band);
                case "Mask EU Low ALs":
                    return get_EU_Low(band);                    
                case "Mask EU High ALs":
                    return get_EU_High(band);
                case "Mask EU Limb ALs":
                    return get_EU_Limb(band);
                default:
                    return get_D_High(band);
            }
        }

        /// <summary>
        /// Builds all three band tables on the first call only. Table [1] evaluates argument 10n
        /// and table [2] evaluates 100n. Example: bin 40 in band 2 uses argument 400, giving 80000
        /// / 400 = 200. BAND 2 and 3 pick tables [1] and [2]; any other band value, including 0 and
        /// 1, gets table [0].
        /// </summary>
        private static double[] get_ICNIRP_GP(int band)
        {
            if (ICNIRP_GP == null)
            {
                ICNIRP_GP = new double[3][];
                ICNIRP_GP[0] = new double[1001];
                ICNIRP_GP[1] = new double[1001];
                ICNIRP_GP[2] = new double[1001];

                for (int n = 0; n <= 1000; n++)
                {
                    ICNIRP_GP[0][n] = ICNIRP_GP_function(n);
                    ICNIRP_GP[1][n] = ICNIRP_GP_function(n * 10);
                    ICNIRP_GP[2][n] = ICNIRP_GP_function(n * 100);
                }
            }

            switch (band)
            {
                case 2:
                    return ICNIRP_GP[1];
                case 3:
                    return ICNIRP_GP[2];
                default:
                    return ICNIRP_GP[0];
            }
        }
        /// <summary>
        /// Same lazy three-table build and band selection as get_ICNIRP_GP, using the occupational
        /// curve.
        /// </summary>
        private static double[] get_ICNIRP_occup(int band)
        {
            if (ICNIRP_OCCUP == null)
            {
                ICNIRP_OCCUP = new double[3][];
                ICNIRP_OCCUP[0] = new double[1001];
                ICNIRP_OCCUP[1] = new double[1001];
                ICNIRP_OCCUP[2] = new double[1001];

                for (int n = 0; n <= 1000; n++)
                {
                    ICNIRP_OCCUP[0][n] = ICNIRP_occup_function(n);
                    ICNIRP_OCCUP[1][n] = ICNIRP_occup_function(n * 10);
                    ICNIRP_OCCUP[2][n] = ICNIRP_occup_function(n * 100);
                }
            }

            switch (band)
            {
                case 2:
                    return ICNIRP_OCCUP[1];
                case 3:
                    return ICNIRP_OCCUP[2];
                default:
                    return ICNIRP_OCCUP[0];
            }
        }
        /// <summary>
        /// Same lazy three-table build and band selection, using CH_function.
        /// </summary>
        private static double[] get_CH(int band)
        {
            if (CH == null)
            {
                CH = new double[3][];
                CH[0] = new double[1001];
                CH[1] = new double[1001];
                CH[2] = new double[1001];

                for (int n = 0; n <= 1000; n++)
                {
                    CH[0][n] = CH_function(n);
                    CH[1][n] = CH_function(n * 10);
                    CH[2][n] = CH_function(n * 100);
                }
            }

            switch (band)
            {
                case 2:
                    return CH[1];
                case 3:
                    return CH[2];
                default:
                    return CH[0];
            }
        }
        /// <summary>
        /// Same pattern, using D_Low_function.
        /// </summary>
        private static double[] get_D_Low(int band)
        {
            if (D_lowAl == null)
            {
                D_lowAl = new double[3][];
                D_lowAl[0] = new double[1001];
                D_lowAl[1] = new double[1001];
                D_lowAl[2] = new double[1001];

                for (int n = 0; n <= 1000; n++)
                {
                    D_lowAl[0][n] = D_Low_function(n);
                    D_lowAl[1][n] = D_Low_function(n * 10);
                    D_lowAl[2][n] = D_Low_function(n * 100);
                }
            }

            switch (band)
            {
                case 2:
                    return D_lowAl[1];
                case 3:
                    return D_lowAl[2];
                default:
                    return D_lowAl[0];
            }
        }
        /// <summary>
        /// Same pattern, using D_High_function; getMask also uses this table set as its fallback.
        /// </summary>
        private static double[] get_D_High(int band)
        {
            if (D_highAl == null)
            {
                D_highAl = new double[3][];
                D_highAl[0] = new double[1001];
                D_highAl[1] = new double[1001];
                D_highAl[2] = new double[1001];

                for (int n = 0; n <= 1000; n++)
                {
                    D_highAl[0][n] = D_High_function(n);
                    D_highAl[1][n] = D_High_function(n * 10);
                    D_highAl[2][n] = D_High_function(n * 100);
                }
            }

            switch (band)
            {
                case 2:
                    return D_highAl[1];
                case 3:
                    return D_highAl[2];
                default:
                    return D_highAl[0];
            }
        }
        /// <summary>
        /// Same pattern, using D_limb_function.
        /// </summary>
        private static double[] get_D_Limb(int band)
        {
            if (D_limb == null)
            {
                D_limb = new double[3][];
                D_limb[0] = new double[1001];
                D_limb[1] = new double[1001];
                D_limb[2] = new double[1001];

                for (int n = 0; n <= 1000; n++)
                {
                    D_limb[0][n] = D_limb_function(n);
                    D_limb[1][n] = D_limb_function(n * 10);
                    D_limb[2][n] = D_limb_function(n * 100);
                }
            }

            switch (band)
            {
                case 2:
                    return D_limb[1];
                case 3:
                    return D_limb[2];
                default:
                    return D_limb[0];
            }
        }
        /// <summary>
        /// Same pattern, using EU_Low_function.
        /// </summary>
        private static double[] get_EU_Low(int band)
        {
            if (EU_lowAl == null)
            {
                EU_lowAl = new double[3][];
                EU_lowAl[0] = new double[1001];
                EU_lowAl[1] = new double[1001];
                EU_lowAl[2] = new double[1001];

                for (int n = 0; n <= 1000; n++)
                {
                    EU_lowAl[0][n] = EU_Low_function(n);
                    EU_lowAl[1][n] = EU_Low_function(n * 10);
                    EU_lowAl[2][n] = EU_Low_function(n * 100);
                }
            }

            switch (band)
            {
                case 2:
                    return EU_lowAl[1];
                case 3:
                    return EU_lowAl[2];
                default:
                    return EU_lowAl[0];
            }
        }
        /// <summary>
        /// Same pattern, using EU_High_function.
        /// </summary>
        private static double[] get_EU_High(int band)
        {
            if (EU_highAl == null)
            {
                EU_highAl = new double[3][];
                EU_highAl[0] = new double[1001];
                EU_highAl[1] = new double[1001];
                EU_highAl[2] = new double[1001];

                for (int n = 0; n <= 1000; n++)
                {
                    EU_highAl[0][n] = EU_High_function(n);
                    EU_highAl[1][n] = EU_High_function(n * 10);
                    EU_highAl[2][n] = EU_High_function(n * 100);
                }
            }

            switch (band)
            {
                case 2:
                    return EU_highAl[1];
                case 3:
                    return EU_highAl[2];
                default:
                    return EU_highAl[0];
            }
        }
        /// <summary>
        /// Same pattern, using EU_Limb_function.
        /// </summary>
        private static double[] get_EU_Limb(int band)
        {
            if (EU_limb == null)
            {
                EU_limb = new double[3][];
                EU_limb[0] = new double[1001];
                EU_limb[1] = new double[1001];
                EU_limb[2] = new double[1001];

                for (int n = 0; n <= 1000; n++)
                {
                    EU_limb[0][n] = EU_Limb_function(n);
                    EU_limb[1][n] = EU_Limb_function(n * 10);
                    EU_limb[2][n] = EU_Limb_function(n * 100);
                }
            }

            switch (band)
            {
                case 2:
                    return EU_limb[1];
                case 3:
                    return EU_limb[2];
                default:
                    return EU_limb[0];
            }
        }
        /// <summary>
        /// Piecewise curve checked from the highest threshold down, so the first match wins.
        /// Examples: 10 gives 5000 / 10 = 500, 5 gives 40000 / 25 = 1600, and 0 gives 2000000,
        /// which keeps the bin-0 percentage small.
        /// </summary>
        private static double ICNIRP_GP_function(int freq)
        {
            if (freq >= 3000) return 27;
            if (freq >= 400) return (80000.0 / freq);
            if (freq >= 25) return 200;
            if (freq >= 8) return (5000.0 / freq);
            // freq is below 8 here, so the int product cannot overflow.
            if (freq >= 1) return (40000.0 / (freq * freq));

            return 2000000;
        }
        /// <summary>
        /// Segments meet at their breakpoints: 300000 / 300 = 1000 matches the flat 1000, and 25000
        /// / 25 = 1000 does too.
        /// </summary>
        private static double ICNIRP_occup_function(int freq)
        {
            if (freq >= 3000) return 100;
            if (freq >= 300) return (300000.0 / freq);
            if (freq >= 25) return 1000;
            if (freq >= 8) return (25000.0 / freq);
            if (freq >= 1) return (200000.0 / (freq * freq));
            return 2000000;
        }
        /// <summary>
        /// Two segments meet at 8, where 5000 / 8 and 40000 / 64 both give 625. Argument 0 gives
        /// 40000, unlike the 2000000 used by most other curves.
        /// </summary>
        private static double CH_function(int freq)
        {
            if (freq >= 800) return 6.25;
            if (freq >= 8) return 5000.0 / freq;
            if (freq >= 1) return 40000.0 / (freq * freq);
            return 40000;
        }
        /// <summary>
        /// Every segment is divided by 1.4. Example: 300 gives 420000 / 300 / 1.4 = 1000, which
        /// matches the flat 1400 / 1.4 = 1000 below it.
        /// </summary>
        private static double D_Low_function(int freq)
        {
            if (freq >= 3000) return 100;
            if (freq >= 300) return (420000.0 / freq) / 1.4;
            if (freq >= 25) return (1400.0 / 1.4);
            if (freq >= 1) return (35000.0 / freq) / 1.4;

            return 2000000;
        }
        /// <summary>
        /// Continuous at 3000, where 420000 / 3000 = 140.
        /// </summary>
        private static double D_High_function(int freq)
        {
            if (freq >= 3000) return 140;
            if (freq >= 1) return 420000.0 / freq;

            return 2000000;
        }
        /// <summary>
        /// Three times the D high values: 1260000 / 3000 = 420. Argument 0 gives 8000000.
        /// </summary>
        private static double D_limb_function(int freq)
        {
            if (freq >= 3000) return 420;
            if (freq >= 1) return 1260000.0 / freq;

            return 8000000;
        }
        /// <summary>
        /// Same breakpoints and formulas as ICNIRP_occup_function, so both masks give identical
        /// percentages.
        /// </summary>
        private static double EU_Low_function(int freq)
        {
            if (freq >= 3000) return 100;
            if (freq >= 300) return 300000.0 / freq;
            if (freq >= 25) return 1000;
            if (freq >= 8) return 25000.0 / freq;
            if (freq >= 1) return 200000.0 / (freq * freq);

            return 2000000;
        }
        /// <summary>
        /// Continuous at 3000, where 300000 / 3000 = 100.
        /// </summary>
        private static double EU_High_function(int freq)
        {
            if (freq >= 3000) return 100;
            if (freq >= 1) return 300000.0 / freq;

            return 2000000;
        }
        /// <summary>
        /// Three times the EU high values: 900000 / 3000 = 300. Argument 0 gives 8000000.
        /// </summary>
        private static double EU_Limb_function(int freq)
        {
            if (freq >= 3000) return 300;
            if (freq >= 1) return 900000.0 / freq;

            return 8000000;
        }
    }
}
