/*
 * Numbers the JSON node kinds, from Array as 1 to None as 7.
 */
using System;

namespace Umeng
{
    //简单的数据节点类型
    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
    }
}
