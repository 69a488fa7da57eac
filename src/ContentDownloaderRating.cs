/*
 * Downloads a player rating list from rating.php and parses it. BuildForm sends the subclass's
 * ServerMethod and the stored rating guid. The reply is a one-character result type, then '@',
 * then either an error code or '|'-separated lines whose fields are split by '&'. Each line goes
 * through ParseRatingLine, which pairs NewRatingItemDescription with InitRatingItemDescription so
 * subclasses can change the field layout. The last parsed line holds the current player's record:
 * it feeds the bottom line and is then removed from the list handed to the scroll view.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;


public abstract class ContentDownloaderRating : ContentDownloader
{
    public const char FIELDS_SPLITTER = '&';
    public const int REGISTRATE_RETRY_MAX = 5;
    public const int FIELDS_COUNTER = 5;
    protected RatingItemDescription ratingItemCurrentPlayer;
    /// <summary>
    /// Counts automatic re-registrations made after error code 5, across all responses this
    /// component handles.
    /// </summary>
    protected int registrateRetryCounter = 0;

	public WindowTabContentScroll windowTabContentScroll
	{
		get
		{
			return (WindowTabContentScroll)windowTabContent;
		}
	}

	public WindowContentScrollController windowContentScollController
	{
		get
		{
			return (WindowContentScrollController)windowContentController;
		}
	}

	public override string GetUrl()
	{
		return FraudManager.BuildRequestUrlMain("rating.php");
	}

	public override WWWForm BuildForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("Method", ServerMethod());
		form.AddField("Guid", SettingManager.RatingGuid);

		return form;
	}

    public abstract string ServerMethod();

	public override void ShowRequestError()
	{
        windowContentController.ShowMessage(LangManager.Translate("LBLX0165"), true);
	}

	/// <summary>
	/// Rebuilt on every ProcessResponse. Until the bottom-line step, its last item is the current
	/// player's own record.
	/// </summary>
	protected List<RatingItemDescription> ratingPlayerList = new List<RatingItemDescription>();

	public override void ProcessResponse(string _response)
	{
		ratingPlayerList.Clear();
		ratingItemCurrentPlayer = null;

		bool isBanned = false;
		bool isShowData = false;

		if(!string.IsNullOrEmpty(_response) && _response.Length >= 3)
		{
			// Index 1 must be '@', so the result type is exactly one character, as in "1@..." for
			// data or "0@5" for an error.
			if (_response.Substring(1, 1) == '@'.ToString())
			{
				string[] ratingCountStr = _response.Split(new char[] { '@' });
				if (ratingCountStr.Length > 1)
				{
					string resultType = ratingCountStr[0];
					string resultValue = ratingCountStr[1];
					if(resultType == "0")
					{
                        if (ratingCountStr.Length > 1)
                        {
                            string errorNum = ratingCountStr[1];

                            // Error 5 re-sends the stored name and country and passes DoRunRequest
                            // as the callback to fetch again. The counter check lets this happen
                            // while the counter is 0 to 5, so six times at most. Returning here
                            // skips InitBannedValue and leaves the preloader up.
                            if (errorNum == "5")
                            {
                                if (!string.IsNullOrEmpty(SettingManager.RatingName) && SettingManager.RatingCountry != RatingManager.RatingCountry.Russia && registrateRetryCounter <= REGISTRATE_RETRY_MAX) 
                                {
                                    registrateRetryCounter++;
                                    RatingManager.Instance.RunChangePlayerNameRequest(SettingManager.RatingName, SettingManager.RatingCountry, true, DoRunRequest);
                                    return;
                                }
                            }

                            // Поместили вас в бан (всплывающее окно)
                            if (errorNum == "4")
                            {
                                isBanned = true;
                            }
                        }
					}
					else
					{
						// Every result type other than "0" is treated as data.
						string[] ratingPlayerStr = resultValue.Split(new char[] { '|' });

						if(ratingPlayerStr.Length > 0)
						{
							// If a line throws while parsing, parsing stops at that line and the
							// records already added are kept.
							try
							{
                                int counter = 0;
                                foreach (string str in ratingPlayerStr)
                                {
                                    counter++;
                                    ParseRatingLine(str, counter);
                                }
							}
							catch { }
						}

						// выкинуть запись игрока из общего списка
                        if (ratingPlayerList.Count > 1)
						{
							// последняя запись - инфа о текущем игроке
							// парсен в списке раньше, в методе ParseRatingLine(), определяет место в рейтинге
							RatingItemDescription ratingItemLast = ratingPlayerList[ratingPlayerList.Count - 1];

							// отображение позиции в рейтинге на фабрике
                            RefreshFactoryPanelRatingView(ratingItemLast.position);

							// ищем есть ли такое же имя/опыт в списке, чтобы его выделить/отделить
							ratingItemCurrentPlayer = ratingPlayerList.Find(x => x.ratingName == ratingItemLast.ratingName && x.counter != ratingItemLast.counter);
							if(ratingItemCurrentPlayer != null)
							{
								ratingItemCurrentPlayer.isCurrentPlayer = true;
							}

							// индикация текущего игрока
							windowContentScrollVController.InitRatingBotLine(ratingItemLast, ratingPlayerList.Count);

                            // выкидываем инфу о текущем юзере в общего списка
							ratingPlayerList.RemoveAt(ratingPlayerList.Count - 1);
						}
						else
						{
                            // One record or none leaves nothing to list besides the player's own
                            // line. This path returns before InitBannedValue is called.
                            windowContentController.ShowMessage(LangManager.Translate("LBLX0166"), true);
							windowContentScrollVController.HideRatingBotLine();
							return;
						}

						isShowData = true;
					}
				}
			}
		}

        // Reached for data and for every error except a retried error 5. The banned value is false
        // unless error 4 arrived.
        RatingManager.Instance.InitBannedValue(isBanned);

		if(isShowData)
		{
            // The list no longer holds the trailing current-player record at this point.
            windowTabContentScroll.scrollItemList.InitFromList<RatingItemDescription>(ratingPlayerList);
            windowContentScollController.InitScrollViewPublic(true);
            windowContentScollController.downloadedContentInited = true;
            windowContentController.HidePreloader(); 
		}
		else
		{
            if (isBanned)
            {
                windowContentController.ShowMessage(LangManager.Translate("LBLX0160"), true);
            }
            else
            {
                windowContentController.ShowMessage(LangManager.Translate("LBLX0163"), true);
            }
            windowContentScrollVController.HideRatingBotLine();
            return;
		}
	}

	/// <summary>
	/// Hook for subclasses to show the player's rating position. It does nothing here.
	/// </summary>
	public virtual void RefreshFactoryPanelRatingView(int _value)
	{
	}

    public virtual int GetFieldsCounter()
    {
        return FIELDS_COUNTER;
    }

	/// <summary>
	/// A line whose '&amp;' field count differs from GetFieldsCounter is skipped, but _counter has
	/// already advanced. Counters therefore keep matching line order in the response.
	/// </summary>
	public virtual void ParseRatingLine(string _ratingLineStr, int _counter)
	{
		string[] fields = _ratingLineStr.Split(new char[] { FIELDS_SPLITTER });
		if (fields.Length == GetFieldsCounter())
		{
			RatingItemDescription ratingItemDescription = InitRatingItemDescription(fields, NewRatingItemDescription());
			ratingItemDescription.counter = _counter;
			ratingPlayerList.Add(ratingItemDescription);
		}
	}

    public virtual  string PlayerRatingNullMessage() // NoData
	{
        return string.Empty;
	}

    public virtual RatingItemDescription NewRatingItemDescription()
    {
        return new RatingItemDescription(string.Empty);
    }

    public virtual RatingItemDescription InitRatingItemDescription(string[] _fields, RatingItemDescription _ratingItemDescription)
    {
        RatingItemDescription ratingItemDescription = _ratingItemDescription;
        int intValue = 0; // отдельно для enum
        // Field order is position, country number, name, level, rating value, and a failed
        // TryParse leaves 0. The value uses invariant culture with thousands separators, so
        // "12&3&X&40&1,234.5" gives position 12, country 3, name X, level 40 and value 1234.5.
        int.TryParse(_fields[0], out ratingItemDescription.position);
        int.TryParse(_fields[1], out intValue);
        ratingItemDescription.ratingName = _fields[2];
        int.TryParse(_fields[3], out ratingItemDescription.ratingPlayerLvl);
        double.TryParse(_fields[4], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out ratingItemDescription.ratingValue);
        ratingItemDescription.country = (RatingManager.RatingCountry)intValue;
        return ratingItemDescription;
    }
}
