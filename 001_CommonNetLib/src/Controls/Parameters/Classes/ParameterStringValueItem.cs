/*
 * Wraps one fixed string value for parameter lists, with a mutable IsValid flag that raises change
 * notification. ToString returns the string itself, so controls that display items through
 * ToString show the plain value.
 */
namespace CommonNetLib.Controls.Parameters.Classes
{
   using CommonNetLib.Common;
   using CommonNetLib.MvvmFramework.ViewModels;

   public class ParameterStringValueItem : ViewModelBase
   {
      #region Members

      private readonly string _stringValue;
      private bool _isValid = true;

      #endregion Members

      #region Constructor

      public ParameterStringValueItem()
      {
         _stringValue = string.Empty;
      }

      public ParameterStringValueItem(string stringValue)
      {
         _stringValue = stringValue;
      }

      #endregion Constructor

      #region Properties

      public string StringValue
      {
         get { return _stringValue; }
      }

      public bool IsValid
      {
         get { return _isValid; }
         set
         {
            if (value != _isValid)
            {
               _isValid = value;
               OnPropertyChanged("IsValid");
            }
         }
      }

      #endregion Properties

      #region Public Methods

      public override string ToString()
      {
         return StringValue;
      }

      /// <summary>
      /// Hash and equality both come from the string alone, so IsValid takes no part in
      /// comparisons.
      /// </summary>
      public override int GetHashCode()
      {
         return HashCode.Of(_stringValue);
      }

      /// <summary>
      /// Two items count as equal when their hash codes match; anything that is not a
      /// ParameterStringValueItem, including null, is unequal.
      /// </summary>
      public override bool Equals(object obj)
      {
         var isEqual = false;

         var item = obj as ParameterStringValueItem;
         if (item != null)
         {
            if (item.GetHashCode() == GetHashCode())
            {
               isEqual = true;
            }
         }

         return isEqual;
      }

      #endregion Public Methods

   }
}
