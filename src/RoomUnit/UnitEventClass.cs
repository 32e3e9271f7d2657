/*
 * Event payload whose SetValue returns itself, so it is built inline.
 */
namespace RoomUnit {
    public class UnitEventClass<T> {

        public T Value { get; private set; }

        public UnitEventClass<T> SetValue(T value) {
            Value = value;
            return this;
        }
    }
}
