/*
 * Chooses the data template for a parameter view model by its concrete type. Before each template
 * is returned, the model's Index and SubIndex are registered as the view model's help id.
 */
namespace CommonNetLib.Controls.Parameters.Classes
{
   using System.Windows;
   using System.Windows.Controls;

   public class ParameterDataTemplateSelector : DataTemplateSelector
   {
      #region Properties

      public DataTemplate EditDataTemplate { get; set; }

      public DataTemplate ComboDataTemplate { get; set; }

      public DataTemplate SliderDataTemplate { get; set; }

      public DataTemplate RadioDataTemplate { get; set; }

      #endregion Properties

      #region Public Methods

      /// <summary>
      /// Types are tested in the order edit, combo, slider, radio, and the first match wins.
      /// Anything else, including null, falls back to EditDataTemplate with no help id set. A
      /// template property left unset makes this return null.
      /// </summary>
      public override DataTemplate SelectTemplate(object item, DependencyObject container)
      {
         if (item is ParameterEditViewModel)
         {
            var parameterEditViewModel = item as ParameterEditViewModel;
            parameterEditViewModel.SetObjectHelpId(parameterEditViewModel.Model.Index, parameterEditViewModel.Model.SubIndex);
            return EditDataTemplate;
         }

         if (item is ParameterComboViewModel)
         {
            var parameterComboViewModel = item as ParameterComboViewModel;
            parameterComboViewModel.SetObjectHelpId(parameterComboViewModel.Model.Index, parameterComboViewModel.Model.SubIndex);
            return ComboDataTemplate;
         }

         if (item is ParameterSliderViewModel)
         {
            var parameterSliderViewModel = item as ParameterSliderViewModel;
            parameterSliderViewModel.SetObjectHelpId(parameterSliderViewModel.Model.Index, parameterSliderViewModel.Model.SubIndex);
            return SliderDataTemplate;
         }

         if (item is ParameterRadioViewModel)
         {
            var parameterRadioViewModel = item as ParameterRadioViewModel;
            parameterRadioViewModel.SetObjectHelpId(parameterRadioViewModel.Model.Index, parameterRadioViewModel.Model.SubIndex);
            return RadioDataTemplate;
         }

         return EditDataTemplate;
      }

      #endregion Public Methods
   }
}
