namespace Selrifen.Update.Log
{
    public delegate void WarnLog(string log);
}
