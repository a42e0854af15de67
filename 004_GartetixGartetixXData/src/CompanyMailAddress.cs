/*
 * Maps a company's mail address row and exposes its identity key through the base ID; unlike the
 * other company records here, CompanyID is required.
 */
using Gartetix.GartetixX.Log;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    public class CompanyMailAddress : MailAddress
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Int32 CompanyMailID { get; set; }

        public Int32 CompanyID { get; set; }
        public Company Company { get; set; }

        [NotMapped]
        public override Int32 ID
        {
            get { return CompanyMailID; }
        }
    }
}
