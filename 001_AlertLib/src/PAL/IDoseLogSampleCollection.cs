namespace AlertLib.PAL
{
}
