/*
 * Plain holder pairing a material id with the count of it needed.
 */
namespace Database
{
    public class Materialcost
    {

        public int id;       //材料编号
        public int needNum;    //所需要的材料
        public Materialcost() { }
    }
}
