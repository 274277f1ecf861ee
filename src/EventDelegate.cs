/// <summary>
/// The callback types shared by the game's scripts: no argument, a float, an int, and one, two or
/// three arguments of any type.
/// </summary>
public delegate void ED_Void();
public delegate void ED_Void_F(float value);
public delegate void ED_Void_I(int value);
public delegate void ED_1Param<T>(T t);
public delegate void ED_2Param<T1, T2>(T1 t1, T2 t2);
public delegate void ED_3Param<T1, T2, T3>(T1 t1, T2 t2, T3 t3);
