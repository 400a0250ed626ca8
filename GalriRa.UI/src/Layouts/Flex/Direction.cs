/*
 * Flex direction as row or column, each with a reversed form; Row is the zero default.
 */
namespace GalriRa.UI.Layouts.Flex;

internal enum Direction
{
    Row,
    RowReverse,
    Column,
    ColumnReverse,
}
