/*
 * Resolves the window type that displays a given view model type, from a fixed table that holds
 * one pair.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs;
using CommonNetLib.MvvmFramework.Services.ViewModelMapping;

namespace CommonNetLib.Views.BaseClasses.ViewModelMapping
{
    /// <summary>
    /// The dialog windows of CommonNetLib, by the view model they show.
    /// </summary>
    public class WindowViewModelMappings : IWindowViewModelMappings
    {
        private readonly Dictionary<Type, Type> _mappings = new Dictionary<Type, Type>
        {
            { typeof(CommandParametersViewModel), typeof(CommandParametersView) }
        };

        public Type GetWindowTypeFromViewModelType(Type viewModelType)
        {
            // The indexer throws KeyNotFoundException for an unmapped view model type and
            // ArgumentNullException for null.
            return _mappings[viewModelType];
        }
    }
}
