/*
 * Entity collection that also relays each entity's property changes through ItemPropertyChanged.
 */
namespace Wellemex.Cad {
    public class CADEntityCollection : MutableObservableCollection<CADEntity> {
    }
}
