namespace AlertLib.RealPDM
{
}
