namespace MagnetometerViewer
{
    /// <summary>
    /// Band codes of a measurement, as the device stores them and as the sample request sends
    /// them ('0'..'3').
    /// </summary>
    static class BandSettings
    {
        public const int ExtremelyLow = 0;      // High B-Field (DC - 1 kHz)
        public const int UltraHigh = 1;         // LF (DC - 1 kHz)
        public const int SuperHigh = 2;         // MF (DC - 10 kHz)
        public const int ExtremelyHigh = 3;     // HF (DC - 100 kHz)
    }

    /// <summary>
    /// Positions of the window functions in FFTWindowSelector, the same numbers compute_FFT and
    /// ComputeTimeLine switch on.
    /// </summary>
    static class FFTWindow
    {
        public const int Rectangular = 0;
        public const int Blackman = 1;
        public const int Hanning = 2;
    }
}
