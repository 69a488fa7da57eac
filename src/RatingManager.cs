/*
 * Manages the player's online rating profile: a chosen name and country, the matching flag sprite,
 * and two form POSTs to a rating script that report the player's stats and return their ranks. A
 * name change runs RunChangePlayerNameRequest, then the ChangePlayerNameRequest coroutine, then
 * ParsePlayerNameChangeResponse, which commits name and country to SettingManager and pushes ranks
 * to FactoryPanelWindowController. A rank fetch runs RunGetPlayerRatingValues,
 * GetPlayerRatingValues and ParsePlayerRatingValues, which can also record a ban or re-register
 * the player. Both requests send the same stats (CalcEfficiency, yesterday's profits, LvlTime),
 * and both replies use one status character, then '@', then '|'-separated fields. Timestamps kept
 * on the game data manager throttle each request against StockManager intervals, and the
 * name-change in-flight flag blocks overlapping name changes and fetches.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;

/// <summary>
/// Scene component whose request and parse methods read and write shared game state through
/// Singleton, SettingManager and StockManager, so they assume Singleton.Instance.gameDataManager is
/// populated. Requests run as coroutines started on this component, so it must be on an active
/// GameObject for them to start.
/// </summary>
public class RatingManager : MonoBehaviour
{
    /// <summary>
    /// Written by RefreshPlayerInfo without null checks, so this label and the flag image below
    /// must both be assigned in the inspector.
    /// </summary>
    public UnityEngine.UI.Text playerNameText;
    public UnityEngine.UI.Image playerFlagImage;

    public UnityEngine.UI.Text mostEffectivePositionText;
    public UnityEngine.UI.Text mostEffectiveDifferentText;

    public UnityEngine.UI.Text mostLucrativeRubLabelText;
    public UnityEngine.UI.Text mostLucrativeRubPositionText;
    public UnityEngine.UI.Text mostLucrativeRubDifferent;

    public UnityEngine.UI.Text mostLucrativeGoldLabelText;
    public UnityEngine.UI.Text mostLucrativeGoldPositionText;
    public UnityEngine.UI.Text mostLucrativeGoldDifferent;

    /// <summary>
    /// Countries a player can pick for their rating profile. The integer value is what
    /// ChangePlayerNameRequest sends as the Country field, so existing numbers must not change; a
    /// new country needs a new value, a flag sprite field and a case in GetFlagSprite. Unknown,
    /// value 0, has no flag and blocks the automatic re-registration in ParsePlayerRatingValues.
    /// Each member carries a text key in its EnumDisplayTxt attribute.
    /// </summary>
    public enum RatingCountry
    {
        [EnumDisplayTxt("LBLX0154")]
        Unknown = 0,
        [EnumDisplayTxt("LBLC0001")]
        Australia = 1,
        [EnumDisplayTxt("LBLC0002")]
        Austria = 2,
        [EnumDisplayTxt("LBLC0003")]
        Azerbaijan = 3,
        [EnumDisplayTxt("LBLC0004")]
        Albania = 4,
        [EnumDisplayTxt("LBLC0005")]
        Algeria = 5,
        [EnumDisplayTxt("LBLC0006")]
        Anguilla = 6,
        [EnumDisplayTxt("LBLC0007")]
        Angola = 7,
        [EnumDisplayTxt("LBLC0008")]
        AntiguaAndBarbuda = 8,
        [EnumDisplayTxt("LBLC0009")]
        Argentina = 9,
        [EnumDisplayTxt("LBLC0010")]
        Armenia = 10,
        [EnumDisplayTxt("LBLC0011")]
        Bahamas = 11,
        [EnumDisplayTxt("LBLC0012")]
        Barbados = 12,
        [EnumDisplayTxt("LBLC0013")]
        Bahrain = 13,
        [EnumDisplayTxt("LBLC0014")]
        Belarus = 14,
        [EnumDisplayTxt("LBLC0015")]
        Belize = 15,
        [EnumDisplayTxt("LBLC0016")]
        Belgium = 16,
        [EnumDisplayTxt("LBLC0017")]
        Benin = 17,
        [EnumDisplayTxt("LBLC0018")]
        Bermuda = 18,
        [EnumDisplayTxt("LBLC0019")]
        Bulgaria = 19,
        [EnumDisplayTxt("LBLC0020")]
        Bolivia = 20,
        [EnumDisplayTxt("LBLC0021")]
        Botswana = 21,
        [EnumDisplayTxt("LBLC0022")]
        Brazil = 22,
        [EnumDisplayTxt("LBLC0023")]
        BritishVirginIslands = 23,
        [EnumDisplayTxt("LBLC0024")]
        BruneiDarussalam = 24,
        [EnumDisplayTxt("LBLC0025")]
        BurkinaFaso = 25,
        [EnumDisplayTxt("LBLC0026")]
        Bhutan = 26,
        [EnumDisplayTxt("LBLC0027")]
        UnitedKingdom = 27,
        [EnumDisplayTxt("LBLC0028")]
        Hungary = 28,
        [EnumDisplayTxt("LBLC0029")]
        Venezuela = 29,
        [EnumDisplayTxt("LBLC0030")]
        Vietnam = 30,
        [EnumDisplayTxt("LBLC0031")]
        Guyana = 31,
        [EnumDisplayTxt("LBLC0032")]
        Gambia = 32,
        [EnumDisplayTxt("LBLC0033")]
        Ghana = 33,
        [EnumDisplayTxt("LBLC0034")]
        Guatemala = 34,
        [EnumDisplayTxt("LBLC0035")]
        GuineaBissau = 35,
        [EnumDisplayTxt("LBLC0036")]
        Germany = 36,
        [EnumDisplayTxt("LBLC0037")]
        Honduras = 37,
        [EnumDisplayTxt("LBLC0038")]
        HongKong = 38,
        [EnumDisplayTxt("LBLC0039")]
        Grenada = 39,
        [EnumDisplayTxt("LBLC0040")]
        Greece = 40,
        [EnumDisplayTxt("LBLC0041")]
        Denmark = 41,
        [EnumDisplayTxt("LBLC0042")]
        Dominica = 42,
        [EnumDisplayTxt("LBLC0043")]
        DominicanRepublic = 43,
        [EnumDisplayTxt("LBLC0044")]
        Egypt = 44,
        [EnumDisplayTxt("LBLC0045")]
        Zimbabwe = 45,
        [EnumDisplayTxt("LBLC0046")]
        Israel = 46,
        [EnumDisplayTxt("LBLC0047")]
        India = 47,
        [EnumDisplayTxt("LBLC0048")]
        Indonesia = 48,
        [EnumDisplayTxt("LBLC0049")]
        Jordan = 49,
        [EnumDisplayTxt("LBLC0050")]
        Ireland = 50,
        [EnumDisplayTxt("LBLC0051")]
        Iceland = 51,
        [EnumDisplayTxt("LBLC0052")]
        Spain = 52,
        [EnumDisplayTxt("LBLC0053")]
        Italy = 53,
        [EnumDisplayTxt("LBLC0054")]
        Yemen = 54,
        [EnumDisplayTxt("LBLC0055")]
        CapeVerde = 55,
        [EnumDisplayTxt("LBLC0056")]
        Kazakhstan = 56,
        [EnumDisplayTxt("LBLC0057")]
        CaymanIslands = 57,
        [EnumDisplayTxt("LBLC0058")]
        Cambodia = 58,
        [EnumDisplayTxt("LBLC0059")]
        Canada = 59,
        [EnumDisplayTxt("LBLC0060")]
        Qatar = 60,
        [EnumDisplayTxt("LBLC0061")]
        Kenya = 61,
        [EnumDisplayTxt("LBLC0062")]
        Cyprus = 62,
        [EnumDisplayTxt("LBLC0063")]
        China = 63,
        [EnumDisplayTxt("LBLC0064")]
        Colombia = 64,
        [EnumDisplayTxt("LBLC0065")]
        CostaRica = 65,
        [EnumDisplayTxt("LBLC0066")]
        Kuwait = 66,
        [EnumDisplayTxt("LBLC0067")]
        Kyrgyzstan = 67,
        [EnumDisplayTxt("LBLC0068")]
        Laos = 68,
        [EnumDisplayTxt("LBLC0069")]
        Latvia = 69,
        [EnumDisplayTxt("LBLC0070")]
        Liberia = 70,
        [EnumDisplayTxt("LBLC0071")]
        Lebanon = 71,
        [EnumDisplayTxt("LBLC0072")]
        Lithuania = 72,
        [EnumDisplayTxt("LBLC0073")]
        Luxembourg = 73,
        [EnumDisplayTxt("LBLC0074")]
        Mauritius = 74,
        [EnumDisplayTxt("LBLC0075")]
        Mauritania = 75,
        [EnumDisplayTxt("LBLC0076")]
        Madagascar = 76,
        [EnumDisplayTxt("LBLC0077")]
        Macao = 77,
        [EnumDisplayTxt("LBLC0078")]
        Malawi = 78,
        [EnumDisplayTxt("LBLC0079")]
        Malaysia = 79,
        [EnumDisplayTxt("LBLC0080")]
        Mali = 80,
        [EnumDisplayTxt("LBLC0081")]
        Malta = 81,
        [EnumDisplayTxt("LBLC0082")]
        Mexico = 82,
        [EnumDisplayTxt("LBLC0083")]
        Mozambique = 83,
        [EnumDisplayTxt("LBLC0084")]
        Mongolia = 84,
        [EnumDisplayTxt("LBLC0085")]
        Montserrat = 85,
        [EnumDisplayTxt("LBLC0086")]
        Namibia = 86,
        [EnumDisplayTxt("LBLC0087")]
        Nepal = 87,
        [EnumDisplayTxt("LBLC0088")]
        Niger = 88,
        [EnumDisplayTxt("LBLC0089")]
        Nigeria = 89,
        [EnumDisplayTxt("LBLC0090")]
        Netherlands = 90,
        [EnumDisplayTxt("LBLC0091")]
        Nicaragua = 91,
        [EnumDisplayTxt("LBLC0092")]
        NewZealand = 92,
        [EnumDisplayTxt("LBLC0093")]
        Norway = 93,
        [EnumDisplayTxt("LBLC0094")]
        UnitedRepublicOfTanzania = 94,
        [EnumDisplayTxt("LBLC0095")]
        UnitedArabEmirates = 95,
        [EnumDisplayTxt("LBLC0096")]
        Oman = 96,
        [EnumDisplayTxt("LBLC0097")]
        Pakistan = 97,
        [EnumDisplayTxt("LBLC0098")]
        Palau = 98,
        [EnumDisplayTxt("LBLC0099")]
        Panama = 99,
        [EnumDisplayTxt("LBLC0100")]
        PapuaNewGuinea = 100,
        [EnumDisplayTxt("LBLC0101")]
        Paraguay = 101,
        [EnumDisplayTxt("LBLC0102")]
        Peru = 102,
        [EnumDisplayTxt("LBLC0103")]
        Poland = 103,
        [EnumDisplayTxt("LBLC0104")]
        Portugal = 104,
        [EnumDisplayTxt("LBLC0105")]
        RepublicOfCongo = 105,
        [EnumDisplayTxt("LBLC0106")]
        RepublicOfMacedonia = 106,
        [EnumDisplayTxt("LBLC0107")]
        RepublicOfMoldova = 107,
        [EnumDisplayTxt("LBLC0108")]
        Russia = 108,
        [EnumDisplayTxt("LBLC0109")]
        Romania = 109,
        [EnumDisplayTxt("LBLC0110")]
        ElSalvador = 110,
        [EnumDisplayTxt("LBLC0111")]
        SaoTomeAndPrincipe = 111,
        [EnumDisplayTxt("LBLC0112")]
        SaudiArabia = 112,
        [EnumDisplayTxt("LBLC0113")]
        Swaziland = 113,
        [EnumDisplayTxt("LBLC0114")]
        Seychelles = 114,
        [EnumDisplayTxt("LBLC0115")]
        Senegal = 115,
        [EnumDisplayTxt("LBLC0116")]
        StVincentAndTheGrenadines = 116,
        [EnumDisplayTxt("LBLC0117")]
        SaintKittsAndNevis = 117,
        [EnumDisplayTxt("LBLC0118")]
        StLucia = 118,
        [EnumDisplayTxt("LBLC0119")]
        Singapore = 119,
        [EnumDisplayTxt("LBLC0120")]
        Slovakia = 120,
        [EnumDisplayTxt("LBLC0121")]
        Slovenia = 121,
        [EnumDisplayTxt("LBLC0122")]
        SolomonIslands = 122,
        [EnumDisplayTxt("LBLC0123")]
        Suriname = 123,
        [EnumDisplayTxt("LBLC0124")]
        USA = 124,
        [EnumDisplayTxt("LBLC0125")]
        SierraLeone = 125,
        [EnumDisplayTxt("LBLC0126")]
        Tajikistan = 126,
        [EnumDisplayTxt("LBLC0127")]
        Thailand = 127,
        [EnumDisplayTxt("LBLC0128")]
        Taiwan = 128,
        [EnumDisplayTxt("LBLC0129")]
        TurksAndCaicos = 129,
        [EnumDisplayTxt("LBLC0130")]
        TrinidadAndTobago = 130,
        [EnumDisplayTxt("LBLC0131")]
        Tunisia = 131,
        [EnumDisplayTxt("LBLC0132")]
        Turkmenistan = 132,
        [EnumDisplayTxt("LBLC0133")]
        Turkey = 133,
        [EnumDisplayTxt("LBLC0134")]
        Uganda = 134,
        [EnumDisplayTxt("LBLC0135")]
        Uzbekistan = 135,
        [EnumDisplayTxt("LBLC0136")]
        Ukraine = 136,
        [EnumDisplayTxt("LBLC0137")]
        Uruguay = 137,
        [EnumDisplayTxt("LBLC0138")]
        FederatedStatesOfMicronesia = 138,
        [EnumDisplayTxt("LBLC0139")]
        Fiji = 139,
        [EnumDisplayTxt("LBLC0140")]
        Philippines = 140,
        [EnumDisplayTxt("LBLC0141")]
        Finland = 141,
        [EnumDisplayTxt("LBLC0142")]
        France = 142,
        [EnumDisplayTxt("LBLC0143")]
        Croatia = 143,
        [EnumDisplayTxt("LBLC0144")]
        Chad = 144,
        [EnumDisplayTxt("LBLC0145")]
        CzechRepublic = 145,
        [EnumDisplayTxt("LBLC0146")]
        Chile = 146,
        [EnumDisplayTxt("LBLC0147")]
        Switzerland = 147,
        [EnumDisplayTxt("LBLC0148")]
        Sweden = 148,
        [EnumDisplayTxt("LBLC0149")]
        SriLanka = 149,
        [EnumDisplayTxt("LBLC0150")]
        Ecuador = 150,
        [EnumDisplayTxt("LBLC0151")]
        Estonia = 151,
        [EnumDisplayTxt("LBLC0152")]
        SouthAfrica = 152,
        [EnumDisplayTxt("LBLC0153")]
        SouthKorea = 153,
        [EnumDisplayTxt("LBLC0154")]
        Jamaica = 154,
        [EnumDisplayTxt("LBLC0155")]
        Japan = 155,
        [EnumDisplayTxt("LBLC0156")]
        Bangladesh = 156,
        [EnumDisplayTxt("LBLC0157")]
        BosniaAndHerzegovina = 157,
        [EnumDisplayTxt("LBLC0158")]
        Cameroon = 158,
        [EnumDisplayTxt("LBLC0160")]
        Serbia = 159,
    };

    /// <summary>
    /// One inspector-assigned flag per RatingCountry member except Unknown, read only through
    /// GetFlagSprite; a field left unassigned makes that country show no flag.
    /// </summary>
    public UnityEngine.Sprite australiaFlagSprite;
    public UnityEngine.Sprite austriaFlagSprite;
    public UnityEngine.Sprite azerbaijanFlagSprite;
    public UnityEngine.Sprite albaniaFlagSprite;
    public UnityEngine.Sprite algeriaFlagSprite;
    public UnityEngine.Sprite anguillaFlagSprite;
    public UnityEngine.Sprite angolaFlagSprite;
    public UnityEngine.Sprite antiguaAndBarbudaFlagSprite;
    public UnityEngine.Sprite argentinaFlagSprite;
    public UnityEngine.Sprite armeniaFlagSprite;
    public UnityEngine.Sprite bahamasFlagSprite;
    public UnityEngine.Sprite barbadosFlagSprite;
    public UnityEngine.Sprite bahrainFlagSprite;
    public UnityEngine.Sprite belarusFlagSprite;
    public UnityEngine.Sprite belizeFlagSprite;
    public UnityEngine.Sprite belgiumFlagSprite;
    public UnityEngine.Sprite beninFlagSprite;
    public UnityEngine.Sprite bermudaFlagSprite;
    public UnityEngine.Sprite bulgariaFlagSprite;
    public UnityEngine.Sprite boliviaFlagSprite;
    public UnityEngine.Sprite botswanaFlagSprite;
    public UnityEngine.Sprite brazilFlagSprite;
    public UnityEngine.Sprite britishVirginIslandsFlagSprite;
    public UnityEngine.Sprite bruneiDarussalamFlagSprite;
    public UnityEngine.Sprite burkinaFasoFlagSprite;
    public UnityEngine.Sprite bhutanFlagSprite;
    public UnityEngine.Sprite unitedKingdomFlagSprite;
    public UnityEngine.Sprite hungaryFlagSprite;
    public UnityEngine.Sprite venezuelaFlagSprite;
    public UnityEngine.Sprite vietnamFlagSprite;
    public UnityEngine.Sprite guyanaFlagSprite;
    public UnityEngine.Sprite gambiaFlagSprite;
    public UnityEngine.Sprite ghanaFlagSprite;
    public UnityEngine.Sprite guatemalaFlagSprite;
    public UnityEngine.Sprite guineaBissauFlagSprite;
    public UnityEngine.Sprite germanyFlagSprite;
    public UnityEngine.Sprite hondurasFlagSprite;
    public UnityEngine.Sprite hongKongFlagSprite;
    public UnityEngine.Sprite grenadaFlagSprite;
    public UnityEngine.Sprite greeceFlagSprite;
    public UnityEngine.Sprite denmarkFlagSprite;
    public UnityEngine.Sprite dominicaFlagSprite;
    public UnityEngine.Sprite dominicanRepublicFlagSprite;
    public UnityEngine.Sprite egyptFlagSprite;
    public UnityEngine.Sprite zimbabweFlagSprite;
    public UnityEngine.Sprite israelFlagSprite;
    public UnityEngine.Sprite indiaFlagSprite;
    public UnityEngine.Sprite indonesiaFlagSprite;
    public UnityEngine.Sprite jordanFlagSprite;
    public UnityEngine.Sprite irelandFlagSprite;
    public UnityEngine.Sprite icelandFlagSprite;
    public UnityEngine.Sprite spainFlagSprite;
    public UnityEngine.Sprite italyFlagSprite;
    public UnityEngine.Sprite yemenFlagSprite;
    public UnityEngine.Sprite capeVerdeFlagSprite;
    public UnityEngine.Sprite kazakhstanFlagSprite;
    public UnityEngine.Sprite caymanIslandsFlagSprite;
    public UnityEngine.Sprite cambodiaFlagSprite;
    public UnityEngine.Sprite canadaFlagSprite;
    public UnityEngine.Sprite qatarFlagSprite;
    public UnityEngine.Sprite kenyaFlagSprite;
    public UnityEngine.Sprite cyprusFlagSprite;
    public UnityEngine.Sprite chinaFlagSprite;
    public UnityEngine.Sprite colombiaFlagSprite;
    public UnityEngine.Sprite costaRicaFlagSprite;
    public UnityEngine.Sprite kuwaitFlagSprite;
    public UnityEngine.Sprite kyrgyzstanFlagSprite;
    public UnityEngine.Sprite laosFlagSprite;
    public UnityEngine.Sprite latviaFlagSprite;
    public UnityEngine.Sprite liberiaFlagSprite;
    public UnityEngine.Sprite lebanonFlagSprite;
    public UnityEngine.Sprite lithuaniaFlagSprite;
    public UnityEngine.Sprite luxembourgFlagSprite;
    public UnityEngine.Sprite mauritiusFlagSprite;
    public UnityEngine.Sprite mauritaniaFlagSprite;
    public UnityEngine.Sprite madagascarFlagSprite;
    public UnityEngine.Sprite macaoFlagSprite;
    public UnityEngine.Sprite malawiFlagSprite;
    public UnityEngine.Sprite malaysiaFlagSprite;
    public UnityEngine.Sprite maliFlagSprite;
    public UnityEngine.Sprite maltaFlagSprite;
    public UnityEngine.Sprite mexicoFlagSprite;
    public UnityEngine.Sprite mozambiqueFlagSprite;
    public UnityEngine.Sprite mongoliaFlagSprite;
    public UnityEngine.Sprite montserratFlagSprite;
    public UnityEngine.Sprite namibiaFlagSprite;
    public UnityEngine.Sprite nepalFlagSprite;
    public UnityEngine.Sprite nigerFlagSprite;
    public UnityEngine.Sprite nigeriaFlagSprite;
    public UnityEngine.Sprite netherlandsFlagSprite;
    public UnityEngine.Sprite nicaraguaFlagSprite;
    public UnityEngine.Sprite newZealandFlagSprite;
    public UnityEngine.Sprite norwayFlagSprite;
    public UnityEngine.Sprite unitedRepublicOfTanzaniaFlagSprite;
    public UnityEngine.Sprite unitedArabEmiratesFlagSprite;
    public UnityEngine.Sprite omanFlagSprite;
    public UnityEngine.Sprite pakistanFlagSprite;
    public UnityEngine.Sprite palauFlagSprite;
    public UnityEngine.Sprite panamaFlagSprite;
    public UnityEngine.Sprite papuaNewGuineaFlagSprite;
    public UnityEngine.Sprite paraguayFlagSprite;
    public UnityEngine.Sprite peruFlagSprite;
    public UnityEngine.Sprite polandFlagSprite;
    public UnityEngine.Sprite portugalFlagSprite;
    public UnityEngine.Sprite republicOfCongoFlagSprite;
    public UnityEngine.Sprite republicOfMacedoniaFlagSprite;
    public UnityEngine.Sprite republicOfMoldovaFlagSprite;
    public UnityEngine.Sprite russiaFlagSprite;
    public UnityEngine.Sprite romaniaFlagSprite;
    public UnityEngine.Sprite elSalvadorFlagSprite;
    public UnityEngine.Sprite saoTomeAndPrincipeFlagSprite;
    public UnityEngine.Sprite saudiArabiaFlagSprite;
    public UnityEngine.Sprite swazilandFlagSprite;
    public UnityEngine.Sprite seychellesFlagSprite;
    public UnityEngine.Sprite senegalFlagSprite;
    public UnityEngine.Sprite stVincentAndTheGrenadinesFlagSprite;
    public UnityEngine.Sprite saintKittsAndNevisFlagSprite;
    public UnityEngine.Sprite stLuciaFlagSprite;
    public UnityEngine.Sprite singaporeFlagSprite;
    public UnityEngine.Sprite slovakiaFlagSprite;
    public UnityEngine.Sprite sloveniaFlagSprite;
    public UnityEngine.Sprite solomonIslandsFlagSprite;
    public UnityEngine.Sprite surinameFlagSprite;
    public UnityEngine.Sprite usaFlagSprite;
    public UnityEngine.Sprite sierraLeoneFlagSprite;
    public UnityEngine.Sprite tajikistanFlagSprite;
    public UnityEngine.Sprite thailandFlagSprite;
    public UnityEngine.Sprite taiwanFlagSprite;
    public UnityEngine.Sprite turksAndCaicosFlagSprite;
    public UnityEngine.Sprite trinidadAndTobagoFlagSprite;
    public UnityEngine.Sprite tunisiaFlagSprite;
    public UnityEngine.Sprite turkmenistanFlagSprite;
    public UnityEngine.Sprite turkeyFlagSprite;
    public UnityEngine.Sprite ugandaFlagSprite;
    public UnityEngine.Sprite uzbekistanFlagSprite;
    public UnityEngine.Sprite ukraineFlagSprite;
    public UnityEngine.Sprite uruguayFlagSprite;
    public UnityEngine.Sprite federatedStatesOfMicronesiaFlagSprite;
    public UnityEngine.Sprite fijiFlagSprite;
    public UnityEngine.Sprite philippinesFlagSprite;
    public UnityEngine.Sprite finlandFlagSprite;
    public UnityEngine.Sprite franceFlagSprite;
    public UnityEngine.Sprite croatiaFlagSprite;
    public UnityEngine.Sprite chadFlagSprite;
    public UnityEngine.Sprite czechRepublicFlagSprite;
    public UnityEngine.Sprite chileFlagSprite;
    public UnityEngine.Sprite switzerlandFlagSprite;
    public UnityEngine.Sprite swedenFlagSprite;
    public UnityEngine.Sprite sriLankaFlagSprite;
    public UnityEngine.Sprite ecuadorFlagSprite;
    public UnityEngine.Sprite estoniaFlagSprite;
    public UnityEngine.Sprite southAfricaFlagSprite;
    public UnityEngine.Sprite southKoreaFlagSprite;
    public UnityEngine.Sprite jamaicaFlagSprite;
    public UnityEngine.Sprite japanFlagSprite;
    public UnityEngine.Sprite bangladeshFlagSprite;
    public UnityEngine.Sprite bosniaAndHerzegovinaFlagSprite;
    public UnityEngine.Sprite cameroonFlagSprite;
    public UnityEngine.Sprite serbiaFlagSprite;

    public const int LVL_FOR_LVL_TIME = 15;

    public const int NAME_MAX_LEN = 25;

    /// <summary>
    /// Script name handed to FraudManager.BuildRequestUrlMain to form the POST URL for both
    /// requests; the Method field then selects the action, 1 for a name change and 2 for fetching
    /// rating values.
    /// </summary>
    public const string PHP_FILE_NAME = "rating.php";
    public const string PHP_METHOD_CHANGENAME = "1";
    public const string PHP_METHOD_GETPLAYERRATINGVALUES = "2";

    /// <summary>
    /// HTTP status both coroutines require before reading the body; any other code counts as
    /// failure.
    /// </summary>
    public const int IS_OK_PHP_RESPONSE = 200;
    /// <summary>
    /// Single-character status in front of the '@'. Only the error value is ever compared, so any
    /// other status, not just this OK value, is read as success.
    /// </summary>
    public const string PLAYER_NAME_CHANGE_RESPONSE_OK = "1";
    public const string PLAYER_NAME_CHANGE_RESPONSE_ERROR = "0";
    /// <summary>
    /// A reply is status, '@', payload, and on success the payload is fields split by '|', as in
    /// 1@12|34|56|78. Both parsers also require the '@' at index 1, so the status is always one
    /// character.
    /// </summary>
    public const char RESPONSE_SPLITTER = '@';
    public const char RESPONSE_FIELD_SPLITTER = '|';

    /// <summary>
    /// Codes the server puts after '@' when the status is 0. ParsePlayerNameChangeResponse maps 1
    /// to 4 to their own messages and anything else to a generic one; ParsePlayerRatingValues
    /// reacts only to 4, banned, and 5, not found.
    /// </summary>
    public const string ERROR_CODE_DATABASE = "1";
    public const string ERROR_CODE_NAME_DUPLICATE = "2";
    public const string ERROR_CODE_REQUEST_INCORRECT_DATA = "3";
    public const string ERROR_CODE_PLAYER_IS_BANNED = "4";
    public const string ERROR_CODE_PLAYER_IS_NOT_FOUND = "5";

    /// <summary>
    /// Characters stripped by RemoveSpecSymbols; the set includes both reply separators, '@' and
    /// '|', alongside quotes, punctuation and '&amp;'.
    /// </summary>
    public const string SPEC_SYMBOLS = "'\",.:;@|&";

    /// <summary>
    /// Raised at the start of ChangePlayerNameRequest and lowered once the reply arrives, before it
    /// is handled. While raised, RunChangePlayerNameRequest ignores calls and
    /// RunGetPlayerRatingValues does not start a fetch.
    /// </summary>
    protected bool isChangePlayerNameRequestActive = false;
    /// <summary>
    /// Raised and lowered around the web request in GetPlayerRatingValues.
    /// </summary>
    protected bool isGetPlayerRatingValuesRequestActive = false;

    public const string TAB_ICON_NAME_EFFICIENTY = "Rating/RatingTabIconEfficiency";
    public const string TAB_ICON_NAME_PROFITRUB = "Rating/RatingTabIconProfitRub";
    public const string TAB_ICON_NAME_PROFITGOLD = "Rating/RatingTabIconProfitGold";
    public const string TAB_ICON_NAME_GETLVL = "Rating/RatingTabIconGetLvl";
    public const string TAB_ICON_NAME_COUNTRY = "Rating/RatingTabIconCountry";

    /// <summary>
    /// Cached result of the lazy lookup in Instance.
    /// </summary>
    private static RatingManager instance = null;
    /// <summary>
    /// Lazily finds the component with Resources.FindObjectsOfTypeAll, which also returns objects
    /// on inactive GameObjects, and caches the first hit. With none it returns null and searches
    /// again on the next access; with several, whichever the array lists first wins. A destroyed
    /// instance compares equal to null under Unity's overloaded equality, so it also triggers a
    /// fresh search.
    /// </summary>
    public static RatingManager Instance
    {
        get
        {
            if (instance == null)
            {
                RatingManager[] temp = Resources.FindObjectsOfTypeAll<RatingManager>();
                if (temp.Length > 0)
                {
                    instance = temp[0];
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// Button handler that opens the name editor. Passes false to Show, whereas ShowRatingsWindow
    /// passes true when no name exists yet.
    /// </summary>
    public void EditPlayerNameOnClick()
    {
        // Either source of ban blocks editing: FraudManager's flag or the isRatingBanned value
        // that ParsePlayerRatingValues stores through InitBannedValue.
        if (FraudManager.IsPlayerBanned || IsPlayerBanned)
        {
            InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLX0160"));
            return;
        }

        RatingNameEditWindow.Instance.Show(false);
    }

    /// <summary>
    /// Maps a country to its inspector-assigned flag sprite. Unknown, and any integer cast to
    /// RatingCountry that has no case here, such as 160, matches nothing because there is no
    /// default, so null is returned; a case whose field was never assigned also yields null.
    /// RefreshPlayerInfo puts the result straight onto the flag image.
    /// </summary>
    public Sprite GetFlagSprite(RatingCountry _country)
    {
        Sprite result = null;

        switch (_country)
        {
            case RatingCountry.Albania: result = albaniaFlagSprite; break;
            case RatingCountry.Algeria: result = algeriaFlagSprite; break;
            case RatingCountry.Angola: result = angolaFlagSprite; break;
            case RatingCountry.Anguilla: result = anguillaFlagSprite; break;
            case RatingCountry.AntiguaAndBarbuda: result = antiguaAndBarbudaFlagSprite; break;
            case RatingCountry.Argentina: result = argentinaFlagSprite; break;
            case RatingCountry.Armenia: result = armeniaFlagSprite; break;
            case RatingCountry.Australia: result = australiaFlagSprite; break;
            case RatingCountry.Austria: result = austriaFlagSprite; break;
            case RatingCountry.Azerbaijan: result = azerbaijanFlagSprite; break;
            case RatingCountry.Bahamas: result = bahamasFlagSprite; break;
            case RatingCountry.Bahrain: result = bahrainFlagSprite; break;
            case RatingCountry.Barbados: result = barbadosFlagSprite; break;
            case RatingCountry.Belarus: result = belarusFlagSprite; break;
            case RatingCountry.Belgium: result = belgiumFlagSprite; break;
            case RatingCountry.Belize: result = belizeFlagSprite; break;
            case RatingCountry.Benin: result = beninFlagSprite; break;
            case RatingCountry.Bermuda: result = bermudaFlagSprite; break;
            case RatingCountry.Bhutan: result = bhutanFlagSprite; break;
            case RatingCountry.Bolivia: result = boliviaFlagSprite; break;
            case RatingCountry.Botswana: result = botswanaFlagSprite; break;
            case RatingCountry.Brazil: result = brazilFlagSprite; break;
            case RatingCountry.BritishVirginIslands: result = britishVirginIslandsFlagSprite; break;
            case RatingCountry.BruneiDarussalam: result = bruneiDarussalamFlagSprite; break;
            case RatingCountry.Bulgaria: result = bulgariaFlagSprite; break;
            case RatingCountry.BurkinaFaso: result = burkinaFasoFlagSprite; break;
            case RatingCountry.Cambodia: result = cambodiaFlagSprite; break;
            case RatingCountry.Canada: result = canadaFlagSprite; break;
            case RatingCountry.CapeVerde: result = capeVerdeFlagSprite; break;
            case RatingCountry.CaymanIslands: result = caymanIslandsFlagSprite; break;
            case RatingCountry.Chad: result = chadFlagSprite; break;
            case RatingCountry.Chile: result = chileFlagSprite; break;
            case RatingCountry.China: result = chinaFlagSprite; break;
            case RatingCountry.Colombia: result = colombiaFlagSprite; break;
            case RatingCountry.CostaRica: result = costaRicaFlagSprite; break;
            case RatingCountry.Croatia: result = croatiaFlagSprite; break;
            case RatingCountry.Cyprus: result = cyprusFlagSprite; break;
            case RatingCountry.CzechRepublic: result = czechRepublicFlagSprite; break;
            case RatingCountry.Denmark: result = denmarkFlagSprite; break;
            case RatingCountry.Dominica: result = dominicaFlagSprite; break;
            case RatingCountry.DominicanRepublic: result = dominicanRepublicFlagSprite; break;
            case RatingCountry.Ecuador: result = ecuadorFlagSprite; break;
            case RatingCountry.Egypt: result = egyptFlagSprite; break;
            case RatingCountry.ElSalvador: result = elSalvadorFlagSprite; break;
            case RatingCountry.Estonia: result = estoniaFlagSprite; break;
            case RatingCountry.FederatedStatesOfMicronesia: result = federatedStatesOfMicronesiaFlagSprite; break;
            case RatingCountry.Fiji: result = fijiFlagSprite; break;
            case RatingCountry.Finland: result = finlandFlagSprite; break;
            case RatingCountry.France: result = franceFlagSprite; break;
            case RatingCountry.Gambia: result = gambiaFlagSprite; break;
            case RatingCountry.Germany: result = germanyFlagSprite; break;
            case RatingCountry.Ghana: result = ghanaFlagSprite; break;
            case RatingCountry.Greece: result = greeceFlagSprite; break;
            case RatingCountry.Grenada: result = grenadaFlagSprite; break;
            case RatingCountry.Guatemala: result = guatemalaFlagSprite; break;
            case RatingCountry.GuineaBissau: result = guineaBissauFlagSprite; break;
            case RatingCountry.Guyana: result = guyanaFlagSprite; break;
            case RatingCountry.Honduras: result = hondurasFlagSprite; break;
            case RatingCountry.HongKong: result = hongKongFlagSprite; break;
            case RatingCountry.Hungary: result = hungaryFlagSprite; break;
            case RatingCountry.Iceland: result = icelandFlagSprite; break;
            case RatingCountry.India: result = indiaFlagSprite; break;
            case RatingCountry.Indonesia: result = indonesiaFlagSprite; break;
            case RatingCountry.Ireland: result = irelandFlagSprite; break;
            case RatingCountry.Israel: result = israelFlagSprite; break;
            case RatingCountry.Italy: result = italyFlagSprite; break;
            case RatingCountry.Jamaica: result = jamaicaFlagSprite; break;
            case RatingCountry.Japan: result = japanFlagSprite; break;
            case RatingCountry.Jordan: result = jordanFlagSprite; break;
            case RatingCountry.Kazakhstan: result = kazakhstanFlagSprite; break;
            case RatingCountry.Kenya: result = kenyaFlagSprite; break;
            case RatingCountry.Kuwait: result = kuwaitFlagSprite; break;
            case RatingCountry.Kyrgyzstan: result = kyrgyzstanFlagSprite; break;
            case RatingCountry.Laos: result = laosFlagSprite; break;
            case RatingCountry.Latvia: result = latviaFlagSprite; break;
            case RatingCountry.Lebanon: result = lebanonFlagSprite; break;
            case RatingCountry.Liberia: result = liberiaFlagSprite; break;
            case RatingCountry.Lithuania: result = lithuaniaFlagSprite; break;
            case RatingCountry.Luxembourg: result = luxembourgFlagSprite; break;
            case RatingCountry.Macao: result = macaoFlagSprite; break;
            case RatingCountry.Madagascar: result = madagascarFlagSprite; break;
            case RatingCountry.Malawi: result = malawiFlagSprite; break;
            case RatingCountry.Malaysia: result = malaysiaFlagSprite; break;
            case RatingCountry.Mali: result = maliFlagSprite; break;
            case RatingCountry.Malta: result = maltaFlagSprite; break;
            case RatingCountry.Mauritania: result = mauritaniaFlagSprite; break;
            case RatingCountry.Mauritius: result = mauritiusFlagSprite; break;
            case RatingCountry.Mexico: result = mexicoFlagSprite; break;
            case RatingCountry.Mongolia: result = mongoliaFlagSprite; break;
            case RatingCountry.Montserrat: result = montserratFlagSprite; break;
            case RatingCountry.Mozambique: result = mozambiqueFlagSprite; break;
            case RatingCountry.Namibia: result = namibiaFlagSprite; break;
            case RatingCountry.Nepal: result = nepalFlagSprite; break;
            case RatingCountry.Netherlands: result = netherlandsFlagSprite; break;
            case RatingCountry.NewZealand: result = newZealandFlagSprite; break;
            case RatingCountry.Nicaragua: result = nicaraguaFlagSprite; break;
            case RatingCountry.Niger: result = nigerFlagSprite; break;
            case RatingCountry.Nigeria: result = nigeriaFlagSprite; break;
            case RatingCountry.Norway: result = norwayFlagSprite; break;
            case RatingCountry.Oman: result = omanFlagSprite; break;
            case RatingCountry.Pakistan: result = pakistanFlagSprite; break;
            case RatingCountry.Palau: result = palauFlagSprite; break;
            case RatingCountry.Panama: result = panamaFlagSprite; break;
            case RatingCountry.PapuaNewGuinea: result = papuaNewGuineaFlagSprite; break;
            case RatingCountry.Paraguay: result = paraguayFlagSprite; break;
            case RatingCountry.Peru: result = peruFlagSprite; break;
            case RatingCountry.Philippines: result = philippinesFlagSprite; break;
            case RatingCountry.Poland: result = polandFlagSprite; break;
            case RatingCountry.Portugal: result = portugalFlagSprite; break;
            case RatingCountry.Qatar: result = qatarFlagSprite; break;
            case RatingCountry.RepublicOfCongo: result = republicOfCongoFlagSprite; break;
            case RatingCountry.RepublicOfMacedonia: result = republicOfMacedoniaFlagSprite; break;
            case RatingCountry.RepublicOfMoldova: result = republicOfMoldovaFlagSprite; break;
            case RatingCountry.Romania: result = romaniaFlagSprite; break;
            case RatingCountry.Russia: result = russiaFlagSprite; break;
            case RatingCountry.SaintKittsAndNevis: result = saintKittsAndNevisFlagSprite; break;
            case RatingCountry.SaoTomeAndPrincipe: result = saoTomeAndPrincipeFlagSprite; break;
            case RatingCountry.SaudiArabia: result = saudiArabiaFlagSprite; break;
            case RatingCountry.Senegal: result = senegalFlagSprite; break;
            case RatingCountry.Seychelles: result = seychellesFlagSprite; break;
            case RatingCountry.SierraLeone: result = sierraLeoneFlagSprite; break;
            case RatingCountry.Singapore: result = singaporeFlagSprite; break;
            case RatingCountry.Slovakia: result = slovakiaFlagSprite; break;
            case RatingCountry.Slovenia: result = sloveniaFlagSprite; break;
            case RatingCountry.SolomonIslands: result = solomonIslandsFlagSprite; break;
            case RatingCountry.SouthAfrica: result = southAfricaFlagSprite; break;
            case RatingCountry.SouthKorea: result = southKoreaFlagSprite; break;
            case RatingCountry.Spain: result = spainFlagSprite; break;
            case RatingCountry.SriLanka: result = sriLankaFlagSprite; break;
            case RatingCountry.StLucia: result = stLuciaFlagSprite; break;
            case RatingCountry.StVincentAndTheGrenadines: result = stVincentAndTheGrenadinesFlagSprite; break;
            case RatingCountry.Suriname: result = surinameFlagSprite; break;
            case RatingCountry.Swaziland: result = swazilandFlagSprite; break;
            case RatingCountry.Sweden: result = swedenFlagSprite; break;
            case RatingCountry.Switzerland: result = switzerlandFlagSprite; break;
            case RatingCountry.Taiwan: result = taiwanFlagSprite; break;
            case RatingCountry.Tajikistan: result = tajikistanFlagSprite; break;
            case RatingCountry.Thailand: result = thailandFlagSprite; break;
            case RatingCountry.TrinidadAndTobago: result = trinidadAndTobagoFlagSprite; break;
            case RatingCountry.Tunisia: result = tunisiaFlagSprite; break;
            case RatingCountry.Turkey: result = turkeyFlagSprite; break;
            case RatingCountry.Turkmenistan: result = turkmenistanFlagSprite; break;
            case RatingCountry.TurksAndCaicos: result = turksAndCaicosFlagSprite; break;
            case RatingCountry.Uganda: result = ugandaFlagSprite; break;
            case RatingCountry.Ukraine: result = ukraineFlagSprite; break;
            case RatingCountry.UnitedArabEmirates: result = unitedArabEmiratesFlagSprite; break;
            case RatingCountry.UnitedKingdom: result = unitedKingdomFlagSprite; break;
            case RatingCountry.UnitedRepublicOfTanzania: result = unitedRepublicOfTanzaniaFlagSprite; break;
            case RatingCountry.Uruguay: result = uruguayFlagSprite; break;
            case RatingCountry.USA: result = usaFlagSprite; break;
            case RatingCountry.Uzbekistan: result = uzbekistanFlagSprite; break;
            case RatingCountry.Venezuela: result = venezuelaFlagSprite; break;
            case RatingCountry.Vietnam: result = vietnamFlagSprite; break;
            case RatingCountry.Yemen: result = yemenFlagSprite; break;
            case RatingCountry.Zimbabwe: result = zimbabweFlagSprite; break;
            case RatingCountry.Bangladesh: result = bangladeshFlagSprite; break;
            case RatingCountry.BosniaAndHerzegovina: result = bosniaAndHerzegovinaFlagSprite; break;
            case RatingCountry.Cameroon: result = cameroonFlagSprite; break;
            case RatingCountry.Serbia: result = serbiaFlagSprite; break;
        }

        return result;
    }

    /// <summary>
    /// Returns _name with every occurrence of each SPEC_SYMBOLS character removed, one Replace pass
    /// per character. O'Neil, Jr. becomes ONeil Jr; a string with none of these characters comes
    /// back unchanged, an empty string stays empty, and a null _name throws on the first Replace.
    /// Removal can shorten the name, so a length measured before this call can differ from the
    /// final length.
    /// </summary>
    public static string RemoveSpecSymbols(string _name)
    {
        string specChars = SPEC_SYMBOLS;
        string name = _name;
        foreach (char ch in specChars)
        {
            name = name.Replace(ch.ToString(), string.Empty);
        }

        return name;
    }

    /// <summary>
    /// Stores a name and country in SettingManager and refreshes the header, with no request and no
    /// interval check. Unlike the success path of ParsePlayerNameChangeResponse, it neither stamps
    /// lastPlayerNameChangeRequest nor refreshes the ratings panel.
    /// </summary>
    public void ServerPlayerNameChanged(string _name, RatingManager.RatingCountry _country)
    {
        SettingManager.RatingName = _name;
        SettingManager.RatingCountry = _country;

        RefreshPlayerInfo();
    }

    /// <summary>
    /// Copies the stored rating name and the flag for the stored country into the header UI; with
    /// Unknown as the country the flag image gets a null sprite.
    /// </summary>
    public void RefreshPlayerInfo()
    {
        playerNameText.text = SettingManager.RatingName;
        playerFlagImage.sprite = GetFlagSprite(SettingManager.RatingCountry);
    }

    /// <summary>
    /// Entry point for a name change. Does nothing while a change request is in flight. Otherwise
    /// it sends at once when _doRequest is true, skipping the cooldown, which is how
    /// ParsePlayerRatingValues re-registers a player the server no longer knows, or when
    /// ValidateChangeNameInterval allows; else the edit window shows an error quoting the cooldown.
    /// A non-null _okAction replaces the normal reply parsing.
    /// </summary>
    public void RunChangePlayerNameRequest(string _name, RatingManager.RatingCountry _country, bool _doRequest = false, UnityAction _okAction = null)
    {
        if (!isChangePlayerNameRequestActive)
        {
            if (_doRequest || ValidateChangeNameInterval())
            {
                // StartCoroutine runs the coroutine up to its first yield right away, so the
                // in-flight flag is already true when this call returns and a second click in the
                // same frame is ignored.
                StartCoroutine(ChangePlayerNameRequest(_name, _country, _okAction));
            }
            else
            {
                // The interval is in seconds, and dividing by 60 * 60 turns it into hours, so an
                // interval of 86400 appears as 24 in the translated message.
                RatingNameEditWindow.Instance.OnPlayerNameChangeResponse(
                    string.Format(LangManager.Translate("LBLX0164"), StockManager.Instance.RatingChangeNameInterval / (60 * 60)), 
                    RatingNameEditWindow.MessageType.Error);
            }
        }
    }

    /// <summary>
    /// True when at least RatingChangeNameInterval seconds have passed since the last successful
    /// name change. If game data or StockManager is unavailable the check is skipped and true is
    /// returned. Example: last change at 10:00 and now 13:00 gives 10800 seconds, which fails
    /// against an interval of 21600.
    /// </summary>
    public static bool ValidateChangeNameInterval()
    {
        bool result = true;
        if (Singleton.Instance.IsGameDataManagerNotNull() && StockManager.Instance)
        {
            // Subtracting the DateTimes gives a TimeSpan whose TotalSeconds keeps fractions, so
            // 21599.5 seconds still fails an interval of 21600.
            result = (Singleton.CurrentDateTime - Singleton.Instance.gameDataManager.lastPlayerNameChangeRequest).TotalSeconds >= StockManager.Instance.RatingChangeNameInterval;
        }

        return result;
    }

    /// <summary>
    /// Same rule as ValidateChangeNameInterval, applied to the last successful rating fetch and
    /// RatingGetPlayerValuesInterval. The timestamp is written only when ParsePlayerRatingValues
    /// reads values, so failed or malformed replies leave the check open and the next call fetches
    /// again.
    /// </summary>
    public static bool ValidateGetRatingValuesInterval()
    {
        bool result = true;
        if (Singleton.Instance.IsGameDataManagerNotNull() && StockManager.Instance)
        {
            result = (Singleton.CurrentDateTime - Singleton.Instance.gameDataManager.lastGetPlayerRatingValuesRequest).TotalSeconds >= StockManager.Instance.RatingGetPlayerValuesInterval;
        }

        return result;
    }

    /// <summary>
    /// Posts the name change together with the player's current stats to the rating script and
    /// routes the reply. The flag goes up before the form is built and comes down as soon as the
    /// request completes, before the result is handled, so handling can itself start another
    /// request. Transport errors, non-200 codes and empty bodies all end in an error message on the
    /// edit window.
    /// </summary>
    IEnumerator ChangePlayerNameRequest(string _name, RatingManager.RatingCountry _country, UnityAction _okAction)
    {
        isChangePlayerNameRequestActive = true;

        WWWForm form = new WWWForm();
        form.AddField("Method", PHP_METHOD_CHANGENAME);
        // Device id, rating GUID and, further down, install date identify the player; rating
        // fetches send only the GUID.
        form.AddField("DeviceId", SystemInfo.deviceUniqueIdentifier);
        form.AddField("Guid", SettingManager.RatingGuid);
        form.AddField("Name", _name);
        // Country is sent as the enum's integer value, which is why RatingCountry numbers must
        // stay stable.
        form.AddField("Country", Singleton.Int2Str((int)_country));
        form.AddField("Level", Singleton.Instance.gameDataManager.playerState.Lvl);
        // Stats are recomputed for every request: CalcEfficiency walks all workshops and research,
        // the profits are yesterday's figures passed through Double2StrInt, and LvlTime reads the
        // stored level time.
        form.AddField("Efficiency", CalcEfficiency());
        form.AddField("ProfitGold", Singleton.Double2StrInt(Singleton.Instance.gameDataManager.factoryStatsManager.ProfitGoldYesterday));
        form.AddField("ProfitRub", Singleton.Double2StrInt(Singleton.Instance.gameDataManager.factoryStatsManager.ProfitRubYesterday));
        form.AddField("LevelTime", Singleton.Double2StrInt(LvlTime()));

        form.AddField("InstallDate", SettingManager.InstallDate);

        // The URL comes from FraudManager.BuildRequestUrlMain with the script name, and the form
        // is sent as the POST body.
        UnityWebRequest www = UnityWebRequest.Post(FraudManager.BuildRequestUrlMain(PHP_FILE_NAME), form);
        // Suspends the coroutine until the request finishes; the lines below run in a later frame.
        yield return www.Send();

        isChangePlayerNameRequestActive = false;

        // Any of the three failure conditions skips parsing entirely, so the stored name, country
        // and cooldown timestamp stay as they were.
        if (www.isError || (www.responseCode != IS_OK_PHP_RESPONSE) || (string.IsNullOrEmpty(www.downloadHandler.text)))
        {
            // The status code is appended only when it differs from 200, so a 503 yields the
            // message followed by 503, while a 200 with an empty body yields the message alone.
            RatingNameEditWindow.Instance.OnPlayerNameChangeResponse(
                LangManager.Translate("LBLX0156") + ((www.responseCode == IS_OK_PHP_RESPONSE) ? string.Empty : (" " + www.responseCode.ToString())),
                RatingNameEditWindow.MessageType.Error);
        }
        else
        {
            // With a callback the body is not parsed, so the stored name, country, cooldown
            // timestamp and ratings stay unchanged even when the server accepted the request.
            if (_okAction == null)
            {
                // Without a callback the reply decides whether the change is committed locally.
                ParsePlayerNameChangeResponse(www.downloadHandler.text, _name, _country);
            }
            else
            {
                _okAction();
            }
        }
    }

    /// <summary>
    /// Interprets a name-change reply, reports it on the edit window and, only on success, commits
    /// name and country, starts the cooldown and pushes the returned ranks to the factory panel. A
    /// message type that stays Info is the success signal; every failure branch switches it to
    /// Error.
    /// </summary>
    public void ParsePlayerNameChangeResponse(string _response, string _name, RatingManager.RatingCountry _country)
    {
        // Stays empty on success, so the window receives an empty Info message.
        string outMessage = string.Empty;
        RatingNameEditWindow.MessageType messageType = RatingNameEditWindow.MessageType.Info;

        int efficientyRating = 0;
        int profitRubRating = 0;
        int profitGoldRating = 0;

        // Rejects empty replies, replies shorter than three characters and replies without '@' at
        // index 1, appending the raw reply to the error text; 1@ on its own is too short and fails
        // here.
        if (string.IsNullOrEmpty(_response) || (_response.Length < 3) || ((_response.Substring(1, 1)) != RESPONSE_SPLITTER.ToString()))
        {
            messageType = RatingNameEditWindow.MessageType.Error;
            outMessage = LangManager.Translate("LBLX0156") + " " + _response;
        }
        else
        {
            // With '@' at index 1, Split yields at least two parts; any further '@' produces extra
            // parts that are never read.
            string[] parts = _response.Split(RESPONSE_SPLITTER);
            if (parts.Length > 1)
            {
                string responseStatus = parts[0];
                string valuesResponse = parts[1];

                // Status 0 means the server refused, and parts[1] then holds the error code
                // instead of values.
                if (responseStatus == PLAYER_NAME_CHANGE_RESPONSE_ERROR)
                {
                    if (parts.Length > 1)
                    {
                        switch (parts[1])
                        {
                            case ERROR_CODE_DATABASE:
                                {
                                    outMessage = LangManager.Translate("LBLX0157");
                                    break;
                                }
                            case ERROR_CODE_NAME_DUPLICATE:
                                {
                                    outMessage = LangManager.Translate("LBLX0158");
                                    break;
                                }
                            case ERROR_CODE_REQUEST_INCORRECT_DATA:
                                {
                                    outMessage = LangManager.Translate("LBLX0159");
                                    break;
                                }
                            case ERROR_CODE_PLAYER_IS_BANNED:
                                {
                                    outMessage = LangManager.Translate("LBLX0160");
                                    break;
                                }
                            // Unmapped codes, including 5 and any unexpected text, get the generic
                            // message.
                            default:
                                {
                                    outMessage = LangManager.Translate("LBLX0161");
                                    break;
                                }
                        }

                        messageType = RatingNameEditWindow.MessageType.Error;
                    }
                }
                else
                {
                    // A success payload must have exactly four '|' fields. The first three are
                    // parsed as efficiency, rub profit and gold profit ranks; the fourth is not
                    // read. For 1@12|34|56|78 the ranks are 12, 34 and 56.
                    string[] valuesStrings = valuesResponse.Split(RESPONSE_FIELD_SPLITTER);
                    if (valuesStrings.Length == 4)
                    {
                        try
                        {
                            // int.Parse uses the current culture and throws on non-numeric or
                            // out-of-range text, as in 1@12|x|56|0; the catch turns that into an
                            // error, and ranks parsed before the failure go unused because the
                            // message type is no longer Info.
                            efficientyRating = int.Parse(valuesStrings[0]);
                            profitRubRating = int.Parse(valuesStrings[1]);
                            profitGoldRating = int.Parse(valuesStrings[2]);
                        }
                        catch
                        {
                            messageType = RatingNameEditWindow.MessageType.Error;
                            outMessage = LangManager.Translate("LBLX0163") + " " + _response;
                        }
                    }
                    else
                    {
                        messageType = RatingNameEditWindow.MessageType.Error;
                        outMessage = LangManager.Translate("LBLX0163") + " " + _response;
                    }
                }
            }
            else
            {
                messageType = RatingNameEditWindow.MessageType.Error;
                outMessage = LangManager.Translate("LBLX0156") + " " + _response;
            }
        }

        // The window hears the outcome on every path, before any local state changes.
        RatingNameEditWindow.Instance.OnPlayerNameChangeResponse(outMessage, messageType);
        if (messageType == RatingNameEditWindow.MessageType.Info)
        {
            // Committed only after success: first the settings, then the cooldown start that
            // ValidateChangeNameInterval measures from.
            SettingManager.RatingName = _name;
            SettingManager.RatingCountry = _country;

            Singleton.Instance.gameDataManager.lastPlayerNameChangeRequest = Singleton.CurrentDateTime;

            // Argument order here is efficiency, gold, rub, not the parse order of rub before
            // gold. The last argument is true here and false after a plain fetch.
            FactoryPanelWindowController.RefreshRatings(efficientyRating, profitGoldRating, profitRubRating, true);

            // When the edit window's follow-up flag is set, a successful change goes on to show
            // default window 9, the same window ShowRatingsWindow opens.
            if (RatingNameEditWindow.Instance.showRatingWindowAfter)
            {
                Singleton.Instance.uiManager.ShowDefaultWindow(9);
                RatingNameEditWindow.Instance.showRatingWindowAfter = true;
            }
        }
    }

    /// <summary>
    /// Sums a gold-denominated value of the player's assets: each workshop's price; each machine's
    /// price plus that price times the improvement percent for its performance, reliability and
    /// durability levels; each worker's gold price, or rub price divided by currencyRate when the
    /// gold price is not positive; and each finished research. Returns the total cut to int, or 0
    /// when it is zero or negative. Both requests send it as the Efficiency field.
    /// </summary>
    public static int CalcEfficiency()
    {
        int result = 0;
        float price = 0f;
        foreach (WorkshopState workshop in Singleton.Instance.gameDataManager.workshopList)
        {
            price += workshop.WorkshopDescription.PriceValue(Singleton.Currency.Gold);

            foreach (MachineState machine in workshop.machinesInsideList)
            {
                float machinePrice = machine.MachineDescription.PriceValue(Singleton.Currency.Gold);
                price += machinePrice;

                // Improvement percents act as fractions of the base price: a machine priced 100
                // with percents 0.1, 0.2 and 0 adds 100 + 10 + 20 + 0 = 130.
                price += machinePrice * MachineImprovementDescription.GetImprovmentPercentByLvl(MachineImprovementDescription.ImprovementType.Performance, machine.PerformanceLvl);
                price += machinePrice * MachineImprovementDescription.GetImprovmentPercentByLvl(MachineImprovementDescription.ImprovementType.Reliability, machine.ReliabilityLvl);
                price += machinePrice * MachineImprovementDescription.GetImprovmentPercentByLvl(MachineImprovementDescription.ImprovementType.Durability, machine.DurabilityLvl);
            }

            foreach (ManState worker in workshop.workersInsideList)
            {
                // Workers without a positive gold price are converted from rub: 500 rub at a rate
                // of 50 counts as 10 gold.
                if (worker.ManDescription.PriceValue(Singleton.Currency.Gold) > 0)
                {
                    price += worker.ManDescription.PriceValue(Singleton.Currency.Gold);
                }
                else
                {
                    price += worker.ManDescription.PriceValue(Singleton.Currency.RUB) / Singleton.Instance.currencyRate;
                }
            }
        }

        foreach (ResearchState research in Singleton.Instance.gameDataManager.researchList)
        {
            // Only finished research counts; research in any other status adds nothing.
            if (research.CurrentStatus == ResearchState.Status.Finished)
            {
                price += research.ResearchDescription.PriceValue(Singleton.Currency.Gold);
            }
        }

        // The cast truncates toward zero, so 130.9 becomes 130; a total of 0 or less leaves the
        // result at 0.
        if (price > 0f)
        {
            result = (int)price;
        }

        return result;
    }

    /// <summary>
    /// Posts the player's GUID and current stats with method 2 to fetch their ranks. Unlike the
    /// name change it sends no device id, name, country or install date. Failures are silent: the
    /// reply is parsed only when there is no transport error, the status is 200 and the body is
    /// non-empty, and nothing is shown otherwise.
    /// </summary>
    IEnumerator GetPlayerRatingValues()
    {
        isGetPlayerRatingValuesRequestActive = true;

        WWWForm form = new WWWForm();
        form.AddField("Method", PHP_METHOD_GETPLAYERRATINGVALUES);
        form.AddField("Guid", SettingManager.RatingGuid);
        form.AddField("Level", Singleton.Instance.gameDataManager.playerState.Lvl);
        form.AddField("Efficiency", CalcEfficiency());
        form.AddField("ProfitGold", Singleton.Double2StrInt(Singleton.Instance.gameDataManager.factoryStatsManager.ProfitGoldYesterday));
        form.AddField("ProfitRub", Singleton.Double2StrInt(Singleton.Instance.gameDataManager.factoryStatsManager.ProfitRubYesterday));
        form.AddField("LevelTime", Singleton.Double2StrInt(LvlTime()));

        UnityWebRequest www = UnityWebRequest.Post(FraudManager.BuildRequestUrlMain(PHP_FILE_NAME), form);
        yield return www.Send();

        // Lowered before parsing, as in ChangePlayerNameRequest.
        isGetPlayerRatingValuesRequestActive = false;

        // Only transport result, status code and emptiness are checked here, so bodies carrying a
        // server error status still reach the parser.
        if (!www.isError && (www.responseCode == IS_OK_PHP_RESPONSE) && (!string.IsNullOrEmpty(www.downloadHandler.text)))
        {
            ParsePlayerRatingValues(www.downloadHandler.text);
        }
    } 

    /// <summary>
    /// Starts a rating fetch only when no name change is in flight, a rating name exists and
    /// FraudManager reports no ban; with no name yet, nothing happens at all.
    /// </summary>
    public void RunGetPlayerRatingValues()
    {
        if (!isChangePlayerNameRequestActive && !string.IsNullOrEmpty(SettingManager.RatingName) && !FraudManager.IsPlayerBanned)
        {
            if (ValidateGetRatingValuesInterval())
            {
                StartCoroutine(GetPlayerRatingValues());
            }
            else
            {
                // Within the cooldown the factory panel is asked to initialise its current values
                // instead, and the server is not contacted.
                FactoryPanelWindowController.Instance.InitRatingCurrentValues();
            }
        }
    }

    /// <summary>
    /// Reads a rating-fetch reply in the same status, '@', payload format as name changes. Error
    /// code 4 marks the player banned; code 5 re-sends the stored name and country as a name change
    /// that skips the cooldown, provided both are set; other codes and malformed replies do nothing
    /// beyond clearing the ban flag. Exactly four numeric fields update the panel ranks and stamp
    /// the fetch time.
    /// </summary>
    protected void ParsePlayerRatingValues(string _response)
    {
        bool resultValues = false;

        int efficientyRating = 0;
        int profitRubRating = 0;
        int profitGoldRating = 0;

        bool resultIsBanned = false;

        // Same guards as ParsePlayerNameChangeResponse, but a reply that fails them only reaches
        // InitBannedValue with false.
        if (!string.IsNullOrEmpty(_response) && (_response.Length >= 3))
        {
            if ((_response.Substring(1, 1)) == RESPONSE_SPLITTER.ToString())
            {
                string[] parts = _response.Split(RESPONSE_SPLITTER);
                if (parts.Length > 1)
                {
                    string responseStatus = parts[0];
                    string valuesResponse = parts[1];

                    if (responseStatus == PLAYER_NAME_CHANGE_RESPONSE_ERROR)
                    {
                        if (parts.Length > 1)
                        {
                            // Error codes other than 4 and 5 fall through without effect.
                            switch (parts[1])
                            {
                                case ERROR_CODE_PLAYER_IS_BANNED:
                                    {
                                        resultIsBanned = true;

                                        break;
                                    }
                                case ERROR_CODE_PLAYER_IS_NOT_FOUND:
                                    {
                                        // Re-registration needs both a name and a known country;
                                        // with Unknown the server is not contacted again.
                                        if (!string.IsNullOrEmpty(SettingManager.RatingName) && (SettingManager.RatingCountry != RatingCountry.Unknown))
                                        {
                                            // No callback is passed, so the reply goes through
                                            // ParsePlayerNameChangeResponse, which also updates
                                            // the edit window and the name-change cooldown. The
                                            // call is ignored if a name change is already in
                                            // flight.
                                            RunChangePlayerNameRequest(SettingManager.RatingName, SettingManager.RatingCountry, true);
                                        }

                                        break;
                                    }
                            }
                        }
                    }
                    else
                    {
                        // Same four-field rule as ParsePlayerNameChangeResponse: efficiency, rub
                        // and gold ranks from the first three fields, the fourth unread.
                        string[] valuesStrings = valuesResponse.Split(RESPONSE_FIELD_SPLITTER);
                        if (valuesStrings.Length == 4)
                        {
                            try
                            {
                                efficientyRating = int.Parse(valuesStrings[0]);
                                profitRubRating = int.Parse(valuesStrings[1]);
                                profitGoldRating = int.Parse(valuesStrings[2]);

                                // Reached only when all three parses succeed; a failed parse
                                // leaves resultValues false and the reply is dropped without a
                                // message.
                                resultValues = true;
                            }
                            catch { }
                        }
                    }
                }
            }
        }

        // Runs for every parsed reply, so any reply other than error code 4, including a
        // successful one, a code 5 or a malformed body, writes false to the stored ban flag.
        InitBannedValue(resultIsBanned);

        if (resultValues)
        {
            // Argument order is efficiency, gold, rub; the trailing false distinguishes this from
            // the refresh after a name change.
            FactoryPanelWindowController.RefreshRatings(efficientyRating, profitGoldRating, profitRubRating, false);

            // Stamped only here, so the fetch cooldown always counts from the last reply that
            // carried readable values.
            Singleton.Instance.gameDataManager.lastGetPlayerRatingValuesRequest = Singleton.CurrentDateTime;
        }
    }

    /// <summary>
    /// Stores the rating ban flag in game data, writing only when it changes, and clears the
    /// panel's rating values whenever the player is banned, even if the flag was already stored as
    /// banned.
    /// </summary>
    public void InitBannedValue(bool _isBanned)
    {
        if (_isBanned != Singleton.Instance.gameDataManager.isRatingBanned)
        {
            Singleton.Instance.gameDataManager.isRatingBanned = _isBanned;
        }

        if (_isBanned)
        {
            FactoryPanelWindowController.Instance.ClearRatingValues();
        }
    }

    /// <summary>
    /// Converts the stored rating level time to long for the LevelTime form field, which then goes
    /// through Double2StrInt.
    /// </summary>
    public static long LvlTime()
    {
        return (long)Singleton.Instance.gameDataManager.ratingLevelTime;
    }

    /// <summary>
    /// Opens the rating screen: banned players see the ban message; a player with no rating name
    /// first gets the name editor, with true passed to Show; otherwise default window 9 opens
    /// directly.
    /// </summary>
    public void ShowRatingsWindow()
    {
        if (FraudManager.IsPlayerBanned || IsPlayerBanned)
        {
            InfoActionDialogController.Instance().ShowMessage(LangManager.Translate("LBLX0160"));
            return;
        }

        if (string.IsNullOrEmpty(SettingManager.RatingName))
        {
            RatingNameEditWindow.Instance.Show(true);
        }
        else
        {
            Singleton.Instance.uiManager.ShowDefaultWindow(9);
        }
    }

    /// <summary>
    /// Reports only the rating ban stored in game data; the UI entry points check
    /// FraudManager.IsPlayerBanned separately. Returns false when the game data manager is not
    /// available.
    /// </summary>
    public static bool IsPlayerBanned
    {
        get 
        {
            bool result = false;
            if (Singleton.Instance.IsGameDataManagerNotNull() && Singleton.Instance.gameDataManager.isRatingBanned)
            {
                result = true;
            }

            return result;
        }
    }
}
