/*
 * Holds four popup handlers for student transfer events, two incoming and two outgoing. Each
 * OnHandle reads grade, count, reason and money values from the event arguments, using 0 for
 * missing keys, and decodes the "info" Hashtable into a level-to-count map. It then fills the
 * popup with the counts for the two levels named by StudentSLevel and StudentALevel. Button
 * callbacks read the arguments again from _event_info, change money and students on the
 * SchoolInfo, call EnrollInfo.TransferStat and then Finish; a callback that skips Finish leaves
 * the popup open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Conf;
using HeadMaster.Data;
using UnityEngine;
using UnityEngine.Events;
using HeadMaster.Base;

namespace HeadMaster.Event
{
  /// <summary>
  /// Incoming transfer with fees: declining changes nothing but TransferStat, while accepting adds
  /// the fees and the listed students.
  /// </summary>
  public class FirstTransferInHandler: CommonHandler
  {
    public FirstTransferInHandler(GameObject panel, SchoolInfo school, IEventManager manager)
      : base(panel, school, manager)
    {
      _popup_msg = ConfManager.Instance.PopupMsgs["FirstTransferIn"];
    }

    protected override void OnHandle(EventInfo info)
    {
      int grade, fees, count, reason;
      int sLevel, aLevel, sCount, aCount;
      Dictionary<int, int> dict;

      // Arguments are stored as objects, so each is parsed from its string form, and int.Parse
      // throws on a value that is not an integer.
      grade = info._args.ContainsKey("grade") ? int.Parse(info._args["grade"].ToString()) : 0;
      fees = info._args.ContainsKey("fees") ? int.Parse(info._args["fees"].ToString()) : 0;
      count = info._args.ContainsKey("count") ? int.Parse(info._args["count"].ToString()) : 0;
      reason = info._args.ContainsKey("reason") ? int.Parse(info._args["reason"].ToString()) : 0;

      sLevel = ConfManager.Instance.SchoolParams["StudentSLevel"];
      aLevel = ConfManager.Instance.SchoolParams["StudentALevel"];

      if (info._args.ContainsKey("info"))
        dict = HashCodeTool.Decode(info._args["info"] as Hashtable);
      else
        dict = new Dictionary<int, int>();
      sCount = 0;
      // Levels missing from the map show a count of 0. Map levels other than these two are not
      // shown but are still added on accept.
      if (dict.ContainsKey(sLevel))
        sCount = dict[sLevel];
      aCount = 0;
      if (dict.ContainsKey(aLevel))
        aCount = dict[aLevel];

      _popup_control.SetTitle(_popup_msg.title);
      // Template slots by position: {0} count, {1} grade + 1, {2} reason name, {3}/{4} S-level
      // name and count, {5}/{6} A-level name and count, {7} fees. The Second handlers pass grade
      // without the + 1.
      _popup_control.SetContent(
        String.Format(_popup_msg.content, count,
        grade + 1, ConfManager.Instance.EnrollTranss[reason].name,
        ConfManager.Instance.StudentLevels[sLevel].name, sCount,
        ConfManager.Instance.StudentLevels[aLevel].name, aCount, fees));

      _popup_control.SetButton(
        PopupButton.Left, _popup_msg.left, OnClick
      );
      _popup_control.SetButton(
        PopupButton.Right, _popup_msg.right, OnEnrollClick
      );
    }

    /// <summary>
    /// Decline path: no money or students change.
    /// </summary>
    protected override void OnClick()
    {
      //不接收转入学生
      _school_info.EnrollInfo.TransferStat();
      Finish();
    }

    /// <summary>
    /// Each map entry adds kv.Value students of level kv.Key to grade with no skill. An empty or
    /// missing map adds no one, but the fees are still credited.
    /// </summary>
    protected void OnEnrollClick()
    {
      int grade, fees;

      grade = _event_info._args.ContainsKey("grade") ? 
              int.Parse(_event_info._args["grade"].ToString()) : 0;
      fees = _event_info._args.ContainsKey("fees") ?
             int.Parse(_event_info._args["fees"].ToString()) : 0;

      Dictionary<int, int> dict;
      if (_event_info._args.ContainsKey("info"))
        dict = HashCodeTool.Decode(_event_info._args["info"] as Hashtable);
      else
        dict = new Dictionary<int, int>();

      _school_info.IncreaseMoney(fees);
      _school_info.EnrollInfo.TransferStat();
      //接收转入学生
      foreach(KeyValuePair<int, int> kv in dict)
      {
        _school_info.StudentInfo.AppendStudent(
          grade, kv.Key, StudentSkill.None, kv.Value
        );
      }
      Finish();
    }
  }
  /// <summary>
  /// Outgoing transfer with no choice: the single Middle button removes the listed students.
  /// </summary>
  public class FirstTransferOutHandler: CommonHandler
  {
    public FirstTransferOutHandler(GameObject panel, SchoolInfo school, IEventManager manager)
      : base(panel, school, manager)
    {
      _popup_msg = ConfManager.Instance.PopupMsgs["FirstTransferOut"];
    }

    protected override void OnHandle(EventInfo info)
    {
      int grade, count, reason;
      int sLevel, aLevel, sCount, aCount;
      Dictionary<int, int> dict;

      grade = info._args.ContainsKey("grade") ? int.Parse(info._args["grade"].ToString()) : 0;
      count = info._args.ContainsKey("count") ? int.Parse(info._args["count"].ToString()) : 0;
      reason = info._args.ContainsKey("reason") ? int.Parse(info._args["reason"].ToString()) : 0;

      sLevel = ConfManager.Instance.SchoolParams["StudentSLevel"];
      aLevel = ConfManager.Instance.SchoolParams["StudentALevel"];

      if (info._args.ContainsKey("info"))
        dict = HashCodeTool.Decode(info._args["info"] as Hashtable);
      else
        dict = new Dictionary<int, int>();

      sCount = 0;
      if (dict.ContainsKey(sLevel))
        sCount = dict[sLevel];
      aCount = 0;
      if (dict.ContainsKey(aLevel))
        aCount = dict[aLevel];

      _popup_control.SetTitle(_popup_msg.title);
      _popup_control.SetContent(
        String.Format(_popup_msg.content,
        count, grade + 1, ConfManager.Instance.EnrollTranss[reason].name,
        ConfManager.Instance.StudentLevels[sLevel].name, sCount,
        ConfManager.Instance.StudentLevels[aLevel].name, aCount));

      _popup_control.SetButton(
        PopupButton.Middle, _popup_msg.middle, OnClick
      );
    }

    /// <summary>
    /// For each map entry, removes kv.Value students of level kv.Key from grade; money is
    /// untouched.
    /// </summary>
    protected override void OnClick()
    {
      int grade;

      grade = _event_info._args.ContainsKey("grade") ?
              int.Parse(_event_info._args["grade"].ToString()) : 0;

      Dictionary<int, int> dict;
      
      if (_event_info._args.ContainsKey("info"))
        dict = HashCodeTool.Decode(_event_info._args["info"] as Hashtable);
      else
        dict = new Dictionary<int, int>();

      _school_info.EnrollInfo.TransferStat();
      foreach (KeyValuePair<int, int> kv in dict)
      {
        _school_info.StudentInfo.RemoveStudent(
          grade, kv.Key, StudentSkill.None, kv.Value
        );
      }
      Finish();
    }
  }
  /// <summary>
  /// Works like FirstTransferInHandler, except that accepting also credits the charge: fees 300 and
  /// charge 200 raise money by 500. Both amounts are shown through CommonTool.ValueToCStr.
  /// </summary>
  public class SecondTransferInHandler : CommonHandler
  {
    public SecondTransferInHandler(GameObject panel, SchoolInfo school, IEventManager manager)
      : base(panel, school, manager)
    {
      _popup_msg = ConfManager.Instance.PopupMsgs["SecondTransferIn"];
    }

    protected override void OnHandle(EventInfo info)
    {
      int grade, count, fees, reason, charge;
      int sLevel, aLevel, sCount, aCount;
      Dictionary<int, int> dict;

      grade = info._args.ContainsKey("grade") ? int.Parse(info._args["grade"].ToString()) : 0;
      count = info._args.ContainsKey("count") ? int.Parse(info._args["count"].ToString()) : 0;
      fees = info._args.ContainsKey("fees") ? int.Parse(info._args["fees"].ToString()) : 0;
      reason = info._args.ContainsKey("reason") ? int.Parse(info._args["reason"].ToString()) : 0;
      charge = info._args.ContainsKey("charge") ? int.Parse(info._args["charge"].ToString()) : 0;

      sLevel = ConfManager.Instance.SchoolParams["StudentSLevel"];
      aLevel = ConfManager.Instance.SchoolParams["StudentALevel"];

      if (info._args.ContainsKey("info"))
        dict = HashCodeTool.Decode(info._args["info"] as Hashtable);
      else
        dict = new Dictionary<int, int>();

      sCount = 0;
      if (dict.ContainsKey(sLevel))
        sCount = dict[sLevel];
      aCount = 0;
      if (dict.ContainsKey(aLevel))
        aCount = dict[aLevel];

      _popup_control.SetTitle(_popup_msg.title);
      _popup_control.SetContent(
        String.Format(_popup_msg.content, count,
        grade, ConfManager.Instance.EnrollTranss[reason].name,
        ConfManager.Instance.StudentLevels[sLevel].name, sCount,
        ConfManager.Instance.StudentLevels[aLevel].name, aCount,
        CommonTool.ValueToCStr(fees), CommonTool.ValueToCStr(charge)));

      _popup_control.SetButton(
        PopupButton.Left, _popup_msg.left, OnClick
      );
      _popup_control.SetButton(
        PopupButton.Right, _popup_msg.right, OnEnrollClick
      );
    }

    protected override void OnClick()
    {
      //不接收转入学生
      _school_info.EnrollInfo.TransferStat();
      Finish();
    }

    protected void OnEnrollClick()
    {
      int grade, fees, charge;

      grade = _event_info._args.ContainsKey("grade") ?
              int.Parse(_event_info._args["grade"].ToString()) : 0;
      fees = _event_info._args.ContainsKey("fees") ?
             int.Parse(_event_info._args["fees"].ToString()) : 0;
      charge = _event_info._args.ContainsKey("charge") ?
             int.Parse(_event_info._args["charge"].ToString()) : 0;

      Dictionary<int, int> dict;
      if (_event_info._args.ContainsKey("info"))
        dict = HashCodeTool.Decode(_event_info._args["info"] as Hashtable);
      else
        dict = new Dictionary<int, int>();

      _school_info.IncreaseMoney(fees + charge);
      _school_info.EnrollInfo.TransferStat();
      //接收转入学生
      foreach (KeyValuePair<int, int> kv in dict)
      {
        _school_info.StudentInfo.AppendStudent(
          grade, kv.Key, StudentSkill.None, kv.Value
        );
      }
      Finish();
    }
  }
  /// <summary>
  /// Outgoing transfer the school can stop by paying the charge: Left lets the students go, Right
  /// pays to keep them, and Middle opens the loan panel.
  /// </summary>
  public class SecondTransferOutHandler : CommonHandler
  {
    /// <summary>
    /// Set once in the constructor from the LoanControl component on loan_panel, and used only by
    /// OnLoanClick.
    /// </summary>
    protected LoanControl _loan_control;

    public SecondTransferOutHandler(GameObject panel, SchoolInfo school, IEventManager manager, GameObject loan_panel)
      : base(panel, school, manager)
    {
      _popup_msg = ConfManager.Instance.PopupMsgs["SecondTransferOut"];
      _loan_control = loan_panel.GetComponent<LoanControl>();
    }

    protected override void OnHandle(EventInfo info)
    {
      int grade, count, reason, charge;
      int sLevel, aLevel, sCount, aCount;
      Dictionary<int, int> dict;

      grade = info._args.ContainsKey("grade") ? int.Parse(info._args["grade"].ToString()) : 0;
      count = info._args.ContainsKey("count") ? int.Parse(info._args["count"].ToString()) : 0;
      reason = info._args.ContainsKey("reason") ? int.Parse(info._args["reason"].ToString()) : 0;
      charge = info._args.ContainsKey("charge") ? int.Parse(info._args["charge"].ToString()) : 0;

      sLevel = ConfManager.Instance.SchoolParams["StudentSLevel"];
      aLevel = ConfManager.Instance.SchoolParams["StudentALevel"];

      if (info._args.ContainsKey("info"))
        dict = HashCodeTool.Decode(info._args["info"] as Hashtable);
      else
        dict = new Dictionary<int, int>();

      sCount = 0;
      if (dict.ContainsKey(sLevel))
        sCount = dict[sLevel];
      aCount = 0;
      if (dict.ContainsKey(aLevel))
        aCount = dict[aLevel];

      _popup_control.SetTitle(_popup_msg.title);
      _popup_control.SetContent(
        String.Format(_popup_msg.content, count,
        grade, ConfManager.Instance.EnrollTranss[reason].name,
        ConfManager.Instance.StudentLevels[sLevel].name, sCount,
        ConfManager.Instance.StudentLevels[aLevel].name, aCount,
        CommonTool.ValueToCStr(charge)));

      _popup_control.SetButton(
        PopupButton.Left, _popup_msg.left, OnClick
      );
      // The loan button is added only when the charge exceeds current money and CanLoan is true;
      // with charge 800 it appears at money 500 and not at money 800.
      if (charge > _school_info.Money && _school_info.CanLoan())
        _popup_control.SetButton(
          PopupButton.Middle, _popup_msg.middle, OnLoanClick
        );
      _popup_control.SetButton(
        PopupButton.Right, _popup_msg.right, OnBackClick
      );
    }

    /// <summary>
    /// Letting the students go removes them the same way FirstTransferOutHandler does, with no
    /// money change.
    /// </summary>
    protected override void OnClick()
    {
      int grade;

      grade = _event_info._args.ContainsKey("grade") ?
              int.Parse(_event_info._args["grade"].ToString()) : 0;

      Dictionary<int, int> dict;

      if (_event_info._args.ContainsKey("info"))
        dict = HashCodeTool.Decode(_event_info._args["info"] as Hashtable);
      else
        dict = new Dictionary<int, int>();

      _school_info.EnrollInfo.TransferStat();
      foreach (KeyValuePair<int, int> kv in dict)
      {
        _school_info.StudentInfo.RemoveStudent(
          grade, kv.Key, StudentSkill.None, kv.Value
        );
      }
      Finish();
    }
    /// <summary>
    /// Opens the loan panel without calling Finish, so the popup stays up and Right can be pressed
    /// after borrowing.
    /// </summary>
    protected virtual void OnLoanClick()
    {
      _loan_control.Show(null);
    }
    protected virtual void OnBackClick()
    {
      int charge;

      charge = _event_info._args.ContainsKey("charge") ?
             int.Parse(_event_info._args["charge"].ToString()) : 0;

      // When the school cannot pay the charge, a prompt is shown and the event stays open; on a
      // successful payment the students stay.
      if (!_school_info.DecreaseMoney(charge))
      {
        _popup_control.SetPrompt(ConfManager.Instance.PromptKeys["MoneyLess"]);
        return;
      }

      _school_info.EnrollInfo.TransferStat();
      Finish();
    }
  }
}
