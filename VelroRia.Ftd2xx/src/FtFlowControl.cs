/*
 * Flow-control modes: None is zero, and the others are the single bits 0x0100, 0x0200 and 0x0400.
 */
namespace VelroRia.Ftd2xx
{
    public enum FtFlowControl : ushort
    {
        None,
        RtsCts = 0x0100,
        DtrDsr = 0x0200,
        XonXoff = 0x0400
    }
}
