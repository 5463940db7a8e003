namespace Selrifen.Update.Log
{
    public delegate void ErrorLog(string log);
}
