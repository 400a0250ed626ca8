namespace Qualefen.Data
{
    /// <summary>
    /// Decides whether an outing property is user-entered, computed from an expression, or fixed.
    /// </summary>
    public enum OutingPropertyType
    {
        /// <summary>
        ///     UserEditable property type, will always let the user edit
        /// </summary>
        UserEditable,

        /// <summary>
        ///     Calculated property type, the value will be calculated when an expression is specified, or not editable when not
        /// </summary>
        Calculated,

        /// <summary>
        ///     Constant property type, the value will never change
        /// </summary>
        Constant
    }
}
