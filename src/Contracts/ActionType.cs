/*
 * Declares three action values, numbered 0 to 2 by order.
 */
namespace VALNEVIK.Popeye.SDK.Contracts
{
    public enum ActionType
    {
        LinkOnly,
        AttachAndLink,
        AttachOnly
    }
}
