namespace MagnetometerViewer
{
    /// <summary>
    /// Positions of the window functions in FFTWindowSelector, the same numbers compute_FFT and
    /// ComputeTimeLine switch on.
    /// </summary>
    static class FFTWindow
    {
        public const int Rectangular = 0;
        public const int FlatTop = 1;
        public const int BlackmanHarris = 2;
    }
}
