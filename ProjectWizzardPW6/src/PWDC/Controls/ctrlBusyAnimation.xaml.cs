/*
 * Code-behind for a WPF user control whose whole look is defined in XAML, which
 * InitializeComponent loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace PWDC.Controls
{
  /// <summary>
  /// Interaktionslogik für ctrlBusyAnimation.xaml
  /// </summary>
  public partial class ctrlBusyAnimation : UserControl
  {
    public ctrlBusyAnimation()
    {
      InitializeComponent();
    }
  }
}
