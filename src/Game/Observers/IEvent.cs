// Marker for the events dispatched through the Observers channels (missing from the scripts).
public interface IEvent
{
}
