/*
 * Plain holder for a reward's id, param, carrer and effect flag.
 */
namespace Database
{
    public class Reward
    {
        public int id;
        public int param;
        public int carrer;
        public bool effect;

        public Reward()
        {

        }
    }
}
