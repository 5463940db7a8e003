/*
 * Plain property record, filled by hand or from a numeric array.
 */
namespace Database
{
    /// <summary>
    /// 属性存储类 
    /// </summary>
    public class TProperty
    {
        public int id;
        public float value;
        public float value1;
        public bool calcType;

        public TProperty()
        {
        }

        /// <summary>
        /// Uses elements 0 to 2: id, value, and calcType set when element 2 is 0; value1 stays 0.
        /// </summary>
        public TProperty(int[] array)
        {
            id = array[0];
            value = array[1];
            calcType = (array[2] == 0);
        }

        public TProperty(float[] array)
        {
            // The cast truncates, so 3.7 becomes id 3.
            id = (int)array[0];
            value = array[1];
            calcType = array[2] == 0;
        }
    }
}
