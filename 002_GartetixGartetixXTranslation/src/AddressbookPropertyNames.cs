/*
 * Turns an address book property name into a German display label through one case-insensitive
 * switch, split into address entity, contact and person sections. Names without a matching case
 * come back unchanged, so every call yields a label or the name itself.
 */
using System;

namespace Gartetix.GartetixX.Translation
{
    public class AddressbookPropertyNames
    {
        /// <summary>
        /// The label depends only on aPropertyName. The same German text is returned whatever
        /// aLanguageCode holds, and aPropertyName must not be null, because ToLower is called on it
        /// before any case is tested.
        /// </summary>
        public static string GetStringOrDefault(string aLanguageCode, string aPropertyName)
        {
            // Lowercasing first means "ZipCode", "zipcode" and "ZIPCODE" all reach the "zipcode"
            // case. For that reason every case label below must be written entirely in lower case,
            // or it can never match.
            switch(aPropertyName.ToLower())
            {
                //Addressentitysection
                case "shortcode":
                    // The label "Kurzbezeichnung" is also returned for "shortname" in the person
                    // section. Callers cannot tell the two properties apart from the label alone.
                    return "Kurzbezeichnung";
                //Contactsection
                case "companyname":
                    return "Firmenname";
                case "companyname2":
                    return "Firmenname Zusatz";                
                case "companyid":
                    return "Firmen ID";
                case "vatid":
                    return "Umsatzsteuernummer";
                case "language":
                    return "Sprache";
                case "street":
                    return "Straße";
                case "state":
                    return "Bundesland";
                case "zipcode":
                    return "Postleitzahl";
                case "city":
                    return "Ort";
                case "countrycode":
                    return "Ländercode";
                case "country":
                    return "Land";
                case "poboxzipcode":
                    return "PLZ Postfach";
                case "poboxnumber":
                    return "Postfach-Nummer";
                case "websiteurl":
                    return "Website-URL";
                case "emailaddress":
                    return "Email-Adresse";
                case "category":
                    return "Branche";
                case "subcategory":
                    return "Unter-Branche";
                case "businesstelephonenumber":
                    return "Telefonnummer";
                case "business2telephonenumber":
                    return "Alternative Telefonnummer";
                case "mobiletelephonenumber":
                    return "Mobilnummer";
                case "mobile2telephonenumber":
                    return "Alternative Mobilnummer";
                case "businessfaxnumber":
                    return "Fax Nummer";
                case "description":
                    return "Beschreibung";
                case "secondarylocationof":
                    return "Nebenstandort von";
                // The key must match the property name letter for letter after lowercasing.
                // Renaming the case string would send that property to the default branch instead.
                case "daugtherlocationof":
                    return "Tochterunternehmen von";
                //Personsection
                case "displayname":
                    return "Anzeigename";
                case "shortname":
                    return "Kurzbezeichnung";
                case "firstname":
                    return "Vorname";
                case "middlename":
                    return "Zweitname";
                case "lastname":
                    return "Nachname";
                case "gender":
                    return "Geschlecht";
                case "email2address":
                    return "Email-Adresse Privat";
                case "email3address":
                    return "Email-Adresse Firma";
                case "hometelephonenumber":
                    // The label "Telefonnummer" is shared with "businesstelephonenumber". A
                    // person's home number and a company's business number therefore show the same
                    // text.
                    return "Telefonnummer";
                case "home2telephonenumber":
                    return "2. Telefonnummer";
                case "jobtitle":
                    return "Berufstitel";
                case "academictitle":
                    return "Akademischer Grad";
                case "addresssalutation":
                    return "Ansprache";
                case "lettersalutation":
                    return "Ansprache Brief";
                case "attentionsalutation":
                    return "";
                case "subrole":
                    return "Unterrolle";
                case "department":
                    return "Abteilung";
                case "position":
                    return "Position";
                default:
                    // Unknown names are returned exactly as passed in, with their original casing,
                    // not lowercased. For example, "FaxNumber" matches no case and yields
                    // "FaxNumber".
                    return aPropertyName;
            }
        }
    }
}
