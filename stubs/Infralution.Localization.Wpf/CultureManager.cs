// Stand-in for Infralution.Localization.Wpf, which no package registry here serves: only the
// CultureManager.UICulture that the Manager sets, applied as the UI culture of the calling thread
// and of threads started after it.
using System.Globalization;
using System.Threading;

namespace Infralution.Localization.Wpf
{
    public static class CultureManager
    {
        public static CultureInfo UICulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
            // Unlike Infralution, this setter raises no UICultureChanged event and refreshes no
            // localized WPF elements.
            set
            {
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
            }
        }
    }
}
