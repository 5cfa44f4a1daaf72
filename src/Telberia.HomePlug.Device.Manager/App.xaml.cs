using System.Windows;

namespace Telberia.HomePlug.Device.Manager
{
	public partial class App : Application
	{
	}
}
