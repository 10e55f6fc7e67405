using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Xamarin.Forms;

namespace lordanex
{
    /// <summary>
    /// Checks a view model's DataAnnotations attributes and shows each property's first error in
    /// the page's label named "{ViewModel}_{Property}Error".
    /// </summary>
    public static class ValidationHelper
    {
        /// <summary>
        /// Returns the validator's own result even when page is null or has no matching labels; the
        /// labels only mirror it. Passing true makes every attribute count, not only Required.
        /// </summary>
        public static bool IsFormValid(object model, Page page)
        {
            var results = new List<ValidationResult>();
            var isValid = Validator.TryValidateObject(model, new ValidationContext(model), results, true);

            foreach (var property in model.GetType().GetProperties())
            {
                var label = page?.FindByName<Label>(model.GetType().Name + "_" + property.Name + "Error");
                if (label == null)
                {
                    continue;
                }

                // Only the first error naming the property is shown, and a property without one
                // gets its label cleared and hidden.
                var error = results.FirstOrDefault(r => r.MemberNames.Contains(property.Name));
                label.Text = error?.ErrorMessage ?? string.Empty;
                label.IsVisible = error != null;
            }

            return isValid;
        }
    }
}
