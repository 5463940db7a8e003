namespace Selrifen.Update.Log
{
    public delegate void DefaultLog(string log);
}
