/*
 * Declares an internal class with no members, base type or interface.
 */
namespace Valravia.PELNELIX.NRemedy
{
    class SQLARLoginContextSerializerProvider
    {
    }
}
