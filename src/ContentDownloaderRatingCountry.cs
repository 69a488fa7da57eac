/*
 * Country variant of the rating download. It sends method "7" and expects three '&' fields per
 * line. It builds RatingItemDescriptionCountry records whose display name comes from the country
 * enum, not from the response.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;


public class ContentDownloaderRatingCountry : ContentDownloaderRating
{
    public const int FIELDS_COUNTER_COUNTRY = 3;

    public override string ServerMethod()
    {
        return "7";
    }

    public override int GetFieldsCounter()
    {
        return FIELDS_COUNTER_COUNTRY;
    }

    public override RatingItemDescription NewRatingItemDescription()
    {
        return new RatingItemDescriptionCountry();
    }

    public override RatingItemDescription InitRatingItemDescription(string[] _fields, RatingItemDescription _ratingItemDescription)
    {
        // The cast holds because this class's NewRatingItemDescription creates the country subtype
        // and the base ParseRatingLine passes it in. Fields are position, country number and
        // rating value.
        var ratingItemDescription = (RatingItemDescriptionCountry)_ratingItemDescription;
        int.TryParse(_fields[0], out ratingItemDescription.position);
        int intValue = 0; // отдельно для enum
        int.TryParse(_fields[1], out intValue);
        ratingItemDescription.country = (RatingManager.RatingCountry)intValue;
        ratingItemDescription.ratingName = ratingItemDescription.country.ToDescription();
        double.TryParse(_fields[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out ratingItemDescription.ratingValue);
        return ratingItemDescription;
    }
}
