/*
 * Groups tuning parameter view models and keeps one IsValid flag for the whole group in step with
 * its members. InitModels passes the tuning proxies to the base initialisation as IParameterModel
 * items and then subscribes to each resulting view model's validity changes. InitModelData is
 * called after that to load values into every member.
 */
namespace CommonNetLib.Controls.Panels.Classes
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
   using CommonNetLib.Controls.Parameters;
   using CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters;

   public class TuningParameterGroupViewModel : ParameterGroupViewModel
   {
      #region Event Handlers

      /// <summary>
      /// Recomputes group validity from scratch on any member change. It stays true only if no
      /// member is invalid, stops at the first invalid one, and an empty group counts as valid.
      /// </summary>
      private void OnParameterViewModelValidityChanged(object sender, EventArgs e)
      {
         var isValid = true;

         foreach (var viewModel in ParameterViewModels)
         {
            if (!viewModel.IsValid)
            {
               isValid = false;
               break;
            }
         }

         IsValid = isValid;
      }

      #endregion Event Handlers

      #region Public Methods

      public void InitModels(List<TuningParameterProxy> tuningParameterList)
      {
         var parameterList = tuningParameterList.Cast<IParameterModel>().ToList();
         InitModels(parameterList);

         foreach (var viewModel in ParameterViewModels)
         {
            viewModel.IsValidChanged += OnParameterViewModelValidityChanged;
         }
      }

      public void InitModelData()
      {
         foreach (var viewModel in ParameterViewModels)
         {
            viewModel.InitModelData();
         }
      }

      #endregion Public Methods

      #region Protected Methods

      /// <summary>
      /// Children created for this group never show their own label; a null from the base factory
      /// is passed through unchanged.
      /// </summary>
      protected override ParameterViewModelBase CreateViewModel(IParameterModel model)
      {
         var viewModel = base.CreateViewModel(model);

         if (viewModel != null)
         {
            viewModel.ShowLabel = false;
         }

         return viewModel;
      }
      #endregion Protected Methods
   }
}
