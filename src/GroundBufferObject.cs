/// <summary>
/// Filler ground below the base level: the sunken block inside wide holes and the cover laid
/// over holes when the area ahead is made safe. It sizes itself like any segment.
/// </summary>
public class GroundBufferObject : SegmentObject
{
}
