/*
 * Shell subclass whose constructor loads its XAML-declared content through InitializeComponent.
 */
using Xamarin.Forms;
using ObteVan.Views;
using Xamarin.Forms.Xaml;

namespace ObteVan
{
	public partial class AppShell : Shell
	{
		public AppShell()
		{
			InitializeComponent();
		}
    }
}
