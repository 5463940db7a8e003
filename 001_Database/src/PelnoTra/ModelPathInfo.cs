/*
 * Pairs a model path string with an integer, both set once in the constructor.
 */
namespace PelnoTra
{
	public class ModelPathInfo
	{
		public string path;
		public int num;

		public ModelPathInfo(string path, int num)
		{
			this.path = path;
			this.num = num;
		}
	}
}
