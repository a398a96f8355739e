/*
 * Plain holder of eleven public int fields, Slot1 to Slot11, with no behavior.
 */
#region Internal Classes

internal sealed class SlotBlock
{
    public int Slot1;
    public int Slot2;
    public int Slot3;
    public int Slot4;
    public int Slot5;
    public int Slot6;
    public int Slot7;
    public int Slot8;
    public int Slot9;
    public int Slot10;
    public int Slot11;
}
#endregion
