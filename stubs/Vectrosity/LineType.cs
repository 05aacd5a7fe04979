// Plain stand-in for Vectrosity (Starscene Software): the kinds of line.
namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
    }
}
