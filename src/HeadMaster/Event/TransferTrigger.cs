/*
 * Transfer trigger whose lifecycle hooks are empty, holding two enrollment config lookups.
 */
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
  public class TransferTrigger: CommonTrigger
  {
    public TransferTrigger(SchoolInfo school, IEventManager manager)
      : base(school, manager)
    {
    }
    protected override void OnStart()
    {
    }
    protected override void OnWork()
    {
    }

    protected override void OnStop()
    {
    }

    /// <summary>
    /// Returns the entry of EnrollCharges[level] whose charge equals charge, or else the first
    /// entry; returns null only for an empty list.
    /// </summary>
    protected EnrollCharge GetCharge(int level, int charge)
    {
      EnrollCharge ret = null;

      foreach(EnrollCharge ec in ConfManager.Instance.EnrollCharges[level])
      {
        if (ret == null)
          ret = ec;
        if (ec.charge == charge)
        {
          ret = ec;
          break;
        }
      }

      return ret;
    }

    /// <summary>
    /// Returns the first EnrollRandom whose inclusive [down_ratio, up_ratio] holds ratio, or else
    /// the first entry; returns null for an empty list.
    /// </summary>
    protected EnrollRandom GetRandom(EnrollCharge charge_conf, int ratio)
    {
      EnrollRandom ret = null;

      foreach(EnrollRandom er in ConfManager.Instance.EnrollRandoms[charge_conf.id])
      {
        if (ret == null)
          ret = er;
        if (er.down_ratio <= ratio && er.up_ratio >= ratio)
        {
          ret = er;
          break;
        }
      }

      return ret;
    }
  }
}
