/*
 * Code-behind for the motor rated torque view; the constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Controls.Torque
{
	/// <summary>
	/// Interaction logic for MotorRatedTorqueView.xaml
	/// </summary>
	public partial class MotorRatedTorqueView : UserControl
	{
		public MotorRatedTorqueView()
		{
			this.InitializeComponent();
		}
	}
}
