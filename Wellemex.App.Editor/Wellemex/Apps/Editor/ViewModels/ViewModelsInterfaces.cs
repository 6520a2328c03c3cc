/*
 * Declares contracts for objects that report an optional current station, or that shift their Pk
 * values or heights by an amount.
 */
namespace Wellemex.Apps.Editor.ViewModels
{
    public interface IStationProvider
    {
        double? CurrentStation { get; }
    }
    public interface IPkOffsetable
    {
        double FirstPk();

        void OffsetPk(double ammount);
    }


    public interface IHeightOffsetable
    {
        void OffsetHeight(double ammount);
    }
}
