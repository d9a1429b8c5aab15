/*
 * Holds one application-wide ProceedConvert flag for data binding. The flag lives in a lazily
 * created singleton whose Instance getter uses double-checked locking, so concurrent first calls
 * still create a single object.
 */
using GalaSoft.MvvmLight;

namespace WMMediaPlayer.ViewModel
{
    public class VideoEnumClass: ViewModelBase
    {
        private static readonly object lockObject = new object();
        private static VideoEnumClass instance = null;

        private bool mProceedConvert = false;
        private VideoEnumClass()
        {



        }

        public static VideoEnumClass Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        if (instance == null)
                        {
                            instance = new VideoEnumClass();
                        }
                    }
                }
                return instance;
            }
        }


        public bool ProceedConvert
        {
            get { return mProceedConvert; }
            // Both names are raised because IsProceedConvert is computed as the inverse of
            // ProceedConvert and has no setter.
            set { mProceedConvert = value; this.RaisePropertyChanged("ProceedConvert"); this.RaisePropertyChanged("IsProceedConvert"); }
        }
        public bool IsProceedConvert
        {
            get { return !ProceedConvert; }
        }





    }
}
