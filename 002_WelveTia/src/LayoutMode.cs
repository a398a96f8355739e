/*
 * How ArrayLayout pads the tags it places: None adds no padding, Aligned pads to a 2-byte stride.
 */
internal enum LayoutMode
{
    None,
    Aligned
}
