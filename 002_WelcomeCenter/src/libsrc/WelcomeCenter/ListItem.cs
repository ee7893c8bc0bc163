/*
 * Declares an empty item type; the example only counts instances as rows.
 */
namespace Microsoft.WelcomeCenter
{
    public class ListItem
    {
    }
}
