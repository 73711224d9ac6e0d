/*
 * Gives keyboard focus to the attached element whenever the right mouse button is released over
 * it.
 */
namespace CommonNetLib.Controls.Parameters.Behaviors
{
   using System.Windows;
   using System.Windows.Interactivity;

   public class ParameterControlFocusBehavior : Behavior<UIElement>
   {
      protected override void OnAttached()
      {
         AssociatedObject.MouseRightButtonUp += (sender, e) => AssociatedObject.Focus();
      }
   }
}
