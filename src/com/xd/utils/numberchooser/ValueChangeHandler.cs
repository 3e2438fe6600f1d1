/*
 * Declares a callback type that receives one new integer value.
 */
namespace com.xd.utils.numberchooser
{
    public delegate void ValueChangeHandler(int value);
}
