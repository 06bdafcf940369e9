// Stand-in for the Eppy library's tuple classes (EppyTuple<T1,T2>, EppyTuple<T1,T2,T3>, EppyTuple.Create).
namespace Eppy
{
    public static class EppyTuple
    {
        public static EppyTuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
        {
            return new EppyTuple<T1, T2>(item1, item2);
        }
    }

    public class EppyTuple<T1, T2>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }

        public EppyTuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
    }

    public class EppyTuple<T1, T2, T3>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        public T3 Item3 { get; set; }

        public EppyTuple(T1 item1, T2 item2, T3 item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }
    }
}
