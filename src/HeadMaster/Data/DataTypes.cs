//提示
public enum PopupButton
{
    /// <summary>
    /// Members take the implicit values 0, 1 and 2, so Left is the default of an unset PopupButton.
    /// </summary>
    Left,
    Right,
    Middle
}
/// <summary>
/// Same three members and values as PopupButton, but a separate type, so a value needs an explicit
/// cast to pass from one to the other.
/// </summary>
public enum PromptButton
{
    Left,
    Right,
    Middle
}

namespace HeadMaster.Data
{
    //事件
    public delegate void ChangeEvent(int value);
    public delegate void ChangeLEvent(long value);
    public delegate void ChangeSEvent(string value);
    public delegate void PromptEvent(string info);
    public delegate void RefreshEvent();

    //硬件情况
    public enum HardwareState
    {
        /// <summary>
        /// Numbering starts at 1, so default(HardwareState), which is 0, matches no named state.
        /// </summary>
        Normal = 1,
        Build = 2,
        Upgrade = 3,
        Aging = 4,
        Renew = 5
    }

    //声望来源
    public enum PrestigeType
    {
        Teacher = 1,
        HighTest = 2,
        Hardware = 3,
        Contest = 4,
        Notable = 5,
        Repute = 6
    }
    //货币类型
    public enum MoneyType
    {
        /// <summary>
        /// Values are grouped by hundreds (1–2, 101–102, 201–202); an integer that falls in a gap
        /// casts to an unnamed MoneyType.
        /// </summary>
        Type1 = 1,
        Type2 = 2,
        Type101 = 101,
        Type102 = 102,
        Type201 = 201,
        Type202 = 202
    }
    //数值类型
    public enum ValueType
    {
        /// <summary>
        /// Inside HeadMaster.Data this name hides System.ValueType; values jump from 5 to 11, so 6
        /// to 10 are unnamed.
        /// </summary>
        Money = 1,
        Repute = 2,
        StudentFeel = 3,
        TeacherFeel = 4,
        OrganizeFeel = 5,
        StudentPress = 11,
        StudentQualt = 12,
        StudentEmotn = 13,
        StudentStudy = 14
    }

    //学生技能
    public enum StudentSkill
    {
        None = 0,
        Chinese = 1,
        Math = 2,
        English = 3,
        Physics = 4,
        Chemistry = 5,
        Biology = 6,
        Polity = 7,
        History = 8,
        Geography = 9,
        Sport = 10,
        Music = 11,
        Art = 12,
        Informatics = 13,
        Dance = 14,
        Act = 15
    }

    //活动状态
    public enum ActivityHold
    {
        Hold = -2,
        NHold = -1
    }
    //活动类型
    public enum ActivityType
    {
        SchoolAt = 0,
        StudentAt = 1,
        TeacherAt = 2,
        HolidayAt = 3
    }

    //年级
    public enum GradeType
    {
        Grade0 = 0,
        Grade1 = 1,
        Grade2 = 2,
        Grade3 = 3
    }

    //学生转班类型
    public enum TransferType
    {
        None = 0,
        Level = 1,
        Charge = 2,
        Repute = 3,
        Hardware = 4
    }

    //考试状态
    public enum HTestState
    {
        /// <summary>
        /// Implicit values 0, 1 and 2, with None as the default.
        /// </summary>
        None,
        In,
        Over
    }
}
