namespace Selrifen.UpdateForm.Hardware
{
    /// <summary>
    /// Memory figures of the device, in MB.
    /// </summary>
    public interface IMemoryInfo
    {
        double GetFreeMemory();

        double GetSumMemory();

        double GetAppUsedMemory();
    }
}
