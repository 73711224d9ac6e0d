using System;

namespace CommonNetLib.MvvmFramework.Services.ViewModelMapping
{
    /// <summary>
    /// Tells the dialog service which window type shows a view model type.
    /// </summary>
    public interface IWindowViewModelMappings
    {
        Type GetWindowTypeFromViewModelType(Type viewModelType);
    }
}
