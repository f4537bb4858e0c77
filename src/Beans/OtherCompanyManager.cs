/*
 * Tracks rival companies and the player's own company for market competition. On start it expands
 * each rival's future models into dated phone releases and loads or randomly generates value-curve
 * extensions. It then appends the player's company as the last list entry and builds a lookup by
 * name. Each in-game day it announces at most one due release per company through onStartSelling
 * and the news feed. New player products are appended to that last entry. Save persists the
 * generated curve steps so a reload rebuilds the same curves.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using System.Linq;
using TMPro;
using ToolBox.Serialization;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Beans
{
    public class OtherCompanyManager : SingletonBehaviour<OtherCompanyManager>
    {
        public AnimationCurve upDownCurve;
        /// <summary>
        /// Divides the player's currentMoney so it can be compared with the rival curves' values.
        /// For example, 25,000,000 becomes 25.
        /// </summary>
        public long moneyMulti = 1000000;

        public System.Action<CompanyInfo, PhoneSellInfo> onStartSelling;

        public List<CompanyInfo> companyInfoList;

        /// <summary>
        /// This stays empty until Start finishes after two frames, so lookups before then return
        /// null, as do unknown names.
        /// </summary>
        private Dictionary<string, CompanyInfo> _companyInfoDic = new();

        /// <summary>
        /// Holds one list per rival company, aligned with companyInfoList by index. Each point's x
        /// is a value and its y is a time step.
        /// </summary>
        private List<List<Vector2>> _futurePrices;

        public CompanyInfo GetCompanyByName(string compName) => _companyInfoDic.GetValueOrDefault(compName);

        public void Save()
        {
            DataSerializer.Save("futurePrices", _futurePrices);
        }

        /// <summary>
        /// Order matters here. Both Predict calls run before the player's company is appended, so
        /// generated prices cover rivals only, and the player entry is always last.
        /// </summary>
        private IEnumerator Start()
        {
            GameManager.singleton.onDayPassed += OnDayPassed;
            foreach (var info in companyInfoList)
            {
                foreach (var pSellInfo in info.phoneSellInfos)
                {
                    pSellInfo.companyName = info.name;
                }
            }

            PredictFutureModels();
            PredictFuturePrices();

            companyInfoList.Add(new CompanyInfo()
            {
                name = GameManager.singleton.companyName,
                phoneSellInfos = new List<PhoneSellInfo>(), isSelf = true
            });
            SellCountCalculator.singleton.onSellingProductAdded += OnSellingProductAdded;

            // Waits two frames before reading PhoneGalleryManager.phoneParams.
            yield return null;
            yield return null;

            foreach (var phoneData in PhoneGalleryManager.singleton.phoneParams)
            {
                 companyInfoList.Last().phoneSellInfos.Add(new PhoneSellInfo()
                {
                    companyName = GameManager.singleton.companyName, phoneName = phoneData.phoneName, price = phoneData.price,
                    publishTime = Util.DateToInt(phoneData.publishTime)
                });
            }

            // ToDictionary throws if two companies share a name.
            _companyInfoDic = companyInfoList.ToDictionary(x => x.name, info => info);
        }

        private void PredictFuturePrices()
        {
            if (DataSerializer.HasKey("futurePrices"))
            {
                _futurePrices = DataSerializer.Load("futurePrices", default(List<List<Vector2>>));
            }
            else
            {
                _futurePrices = new();

                for (int i = 0; i < companyInfoList.Count; i++)
                {
                    _futurePrices.Add(new());

                    // A company whose curve is not positive at time 1 gets an empty step list and
                    // no extra curve keys.
                    if (companyInfoList[i].moneyCurve.Evaluate(1) <= 0)
                    {
                        continue;
                    }

                    // This is a random walk of up to 100 steps. Each value is the previous one,
                    // starting from the curve at 1, times a random factor in 0.6..1.45. A value
                    // under 0.01 becomes 0 and ends the walk.
                    for (int j = 0; j < 100; j++)
                    {
                        float price = (j == 0 ? companyInfoList[i].moneyCurve.Evaluate(1) : _futurePrices[i].Last().x) *
                                      Random.Range(0.6f, 1.45f);

                        if (price < 0.01f)
                        {
                            price = 0;
                        }

                        _futurePrices[i]
                            .Add(new Vector2(price,
                                Random.Range(0.015f,
                                    0.05f)));
                        if (price <= 0) break;
                    }
                }
            }
            // Keys are added at 1 plus the running sum of the steps. For example, steps 0.02 and
            // 0.03 place keys at 1.02 and 1.05. Loaded data must have a list for every rival
            // index.
            for (int i = 0; i < companyInfoList.Count; i++)
            {
                float sumTime = 0;

                for (int j = 0; j < _futurePrices[i].Count; j++)
                {
                    sumTime += _futurePrices[i][j].y;
                    companyInfoList[i].moneyCurve.AddKey(1 + sumTime, _futurePrices[i][j].x);
                }
            }
        }

        /// <summary>
        /// Each future model gets 74 yearly releases, for the offsets 0..73 from 2025. The name
        /// suffix is futureIndexes plus the offset. The price varies by a multiple of 100 from -300
        /// to +300. Each year adds 10000 to the int publish time. The releases are appended after
        /// the inspector-defined entries, then the list is ordered by publish time, since the
        /// daily cursor in OnDayPassed only moves forward.
        /// </summary>
        private void PredictFutureModels()
        {
            foreach (var cInfo in companyInfoList)
            {
                for (int j = 0; j < cInfo.futureModels.Length; j++)
                {
                    for (int year = 2025; year < 2099; year++)
                    {
                        cInfo.phoneSellInfos.Add(new PhoneSellInfo
                        {
                            phoneName = $"{cInfo.futureModels[j]}{cInfo.futureIndexes[j] + year - 2025}",
                            price = cInfo.futurePrices[j] + Random.Range(-3, 4) * 100,
                            publishTime = cInfo.futureTimes[j] + (year - 2025) * 10000,
                            companyName = cInfo.name
                        });
                    }
                }

                cInfo.phoneSellInfos = cInfo.phoneSellInfos.OrderBy(x => x.publishTime).ToList();
            }
        }

        /// <summary>
        /// The last company entry is the player's, so each newly selling product is appended there
        /// as a release.
        /// </summary>
        private void OnSellingProductAdded(SellingProduct sellingProduct)
        {
            PhoneData phoneData = sellingProduct.phoneData;
             companyInfoList.Last().phoneSellInfos.Add(new PhoneSellInfo()
            {
                companyName = GameManager.singleton.companyName, phoneName = phoneData.phoneName, price = phoneData.price,
                publishTime = Util.DateToInt(phoneData.publishTime)
            });
        }

        private void OnDestroy()
        {
            GameManager.singleton.onDayPassed -= OnDayPassed;
            SellCountCalculator.singleton.onSellingProductAdded -= OnSellingProductAdded;
        }

        /// <summary>
        /// Each company keeps a cursor into phoneSellInfos. Entries dated yesterday or earlier are
        /// skipped, a future entry waits, and an entry dated today is announced and passed. For
        /// example, today the 10th with entries on the 8th, 10th and 15th skips the 8th, announces
        /// the 10th and leaves the cursor on the 15th.
        /// </summary>
        private void OnDayPassed()
        {
            for (int i = 0; i < companyInfoList.Count; i++)
            {
                CompanyInfo info = companyInfoList[i];
                if (!info.isSelf)
                {
                    CheckEstablished(info);
                }

                if (info.currentSellingIndex >= info.phoneSellInfos.Count)
                {
                    continue;
                }

                PhoneSellInfo phoneSellInfo = info.phoneSellInfos[info.currentSellingIndex];
                var phoneSellDate = Util.ParseIntDate(phoneSellInfo.publishTime);
                while (phoneSellDate <= GameManager.singleton.currentTime.AddDays(-1))
                {
                    info.currentSellingIndex++;
                    if (info.currentSellingIndex >= info.phoneSellInfos.Count)
                    {
                        break;
                    }

                    phoneSellInfo = info.phoneSellInfos[info.currentSellingIndex];
                    phoneSellDate = Util.ParseIntDate(phoneSellInfo.publishTime);
                }

                if (info.currentSellingIndex >= info.phoneSellInfos.Count ||
                    phoneSellDate > GameManager.singleton.currentTime)
                    continue;

                onStartSelling?.Invoke(info, phoneSellInfo);

                NewsManager.singleton.Show(
                    string.Format(LocalizationManager.Localize("newPhoneReleased"), info.name,
                        phoneSellInfo.phoneName, phoneSellInfo.price), true);

                info.currentSellingIndex++;
            }
        }
        
        /// <summary>
        /// Reports a company as established on the first day its current value is positive while
        /// its curve at yesterday's time ratio was zero or below.
        /// </summary>
        private void CheckEstablished(CompanyInfo companyInfo)
        {
            var preDay = GameManager.singleton.currentTime.AddDays(-1);
            if (companyInfo.isEstablished && companyInfo.moneyCurve.Evaluate(
                    GameManager.singleton.GetCertainTimeRatio(Util.DateToInt(preDay))) <= 0)
            {
                NewsManager.singleton.Show(Util.Loc("companyEstablished", companyInfo.name), false);
            }
        }
    }

    /// <summary>
    /// Describes one company's release schedule and value. CompareTo orders companies from highest
    /// to lowest currentMoney.
    /// </summary>
    [System.Serializable]
    public class CompanyInfo : System.IComparable<CompanyInfo>
    {
        public string name;
        public bool isSelf;
        public List<PhoneSellInfo> phoneSellInfos;
        public int currentSellingIndex;
        public AnimationCurve moneyCurve;
        public int[] poachEmployees;

        public string[] futureModels;
        public int[] futureIndexes;
        public int[] futurePrices;
        public int[] futureTimes;

        public bool isEstablished => currentMoney > 0;
        
        /// <summary>
        /// The player's value is scaled money. A rival's value is its curve at the current time
        /// ratio, or 0 when it has no curve.
        /// </summary>
        public float currentMoney =>
            isSelf
                ? (float)GameManager.singleton.currentMoney /
                  OtherCompanyManager.singleton.moneyMulti
                : moneyCurve?.Evaluate(GameManager.singleton.GetTimeRatio()) ?? 0;

        public int CompareTo(CompanyInfo other)
        {
            // Comparing other to this, rather than this to other, puts larger values first.
            return other.currentMoney.CompareTo(currentMoney);
        }
    }

    [System.Serializable]
    public class PhoneSellInfo
    {
        public string phoneName;
        /// <summary>
        /// An int-encoded date, produced by Util.DateToInt and read back with Util.ParseIntDate.
        /// </summary>
        public int publishTime;
        public int price;
        public string companyName;
    }

    [System.Serializable]
    public class RangeAttr
    {
        public AnimationCurve range;
        public int startTime;
        public int endTime;
    }
}
