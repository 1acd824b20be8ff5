/*
 * Each method wraps one remote "Forms" operation: it posts its single argument through the
 * inherited JsonClient, names the operation with a fixed string, and awaits the typed reply. Every
 * method applies the same rule to the reply, returning the deserialized Data only when the HTTP
 * status is exactly OK and otherwise throwing JsonClientException with the raw response text and
 * status. The methods share no state besides JsonClient, and none depends on another having been
 * called first.
 */
using Calnetro.Core.Core.Dto;
using Calnetro.Core.Network;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Realms;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.Forms.Contract.Dto;
using TalvoMex.Core.Course.Contract.Dto;

namespace TalvoMex.Core.Forms
{
	/// <summary>
	/// Implements IFormsDelegate over the JsonClient supplied by BaseDelegate, so the transport and
	/// its configuration come from the base class.
	/// </summary>
	public class FormsDelegate:Calnetro.Core.Core.BaseDelegate, IFormsDelegate
	{		
		public async Task<ActionResultDto<List<TalvoMex.Core.Course.Contract.Dto.CategoryDto>>> GetCategories(FormsCategorySearchDto search)
		{
			// The search object is the POST body and "Forms.GetCategories" selects the server
			// operation; the reply is parsed as a list of course CategoryDto, not a forms-specific
			// type.
			var result = await this.JsonClient.RequestAsync<ActionResultDto<List<TalvoMex.Core.Course.Contract.Dto.CategoryDto>>>(search, "Forms.GetCategories", Method.POST);
			// The test is strict equality with 200, so any other status, including other 2xx codes
			// such as 201 or 204, goes to the throw branch.
			if (result.HttpStatusCode == System.Net.HttpStatusCode.OK) {
				return result.Data;
			} else {
				// Callers must catch JsonClientException; TextData carries the unparsed response
				// body for diagnosis.
				throw new JsonClientException (result.TextData, result.HttpStatusCode);
			}
		}
        public async Task<ActionResultDto<List<AssessmentDto>>> GetForms(FormsSearchDto search)
		{
			// Same pattern as GetCategories, with the list items parsed as AssessmentDto.
			var result = await this.JsonClient.RequestAsync<ActionResultDto<List<AssessmentDto>>>(search, "Forms.GetForms", Method.POST);
			if (result.HttpStatusCode == System.Net.HttpStatusCode.OK) {
				return result.Data;
			} else {
				throw new JsonClientException (result.TextData, result.HttpStatusCode);
			}
		}
        /// <summary>
        /// Returns the bare AssessmentCompleteDto, not one wrapped in ActionResultDto, so a non-OK
        /// status is the only failure signal this method can raise.
        /// </summary>
        public async Task<AssessmentCompleteDto> GetAssessment(AssessmentSearchDto entry)
		{
			var result = await this.JsonClient.RequestAsync<AssessmentCompleteDto>(entry, "Forms.GetAssessment", Method.POST);
			if (result.HttpStatusCode == System.Net.HttpStatusCode.OK) {
				return result.Data;
			} else {
				throw new JsonClientException (result.TextData, result.HttpStatusCode);
			}
		}
		/// <summary>
		/// Accepts the same FormsSearchDto as GetForms but returns a FormsActionResultDto instead
		/// of a list of assessments.
		/// </summary>
		public async Task<FormsActionResultDto> GetAllForms(FormsSearchDto search)
		{
			var result = await this.JsonClient.RequestAsync<FormsActionResultDto>(search, "Forms.GetAllForms", Method.POST);
			if (result.HttpStatusCode == System.Net.HttpStatusCode.OK) {
				return result.Data;
			} else {
				throw new JsonClientException (result.TextData, result.HttpStatusCode);
			}
		}
        /// <summary>
        /// Sends back the same AssessmentCompleteDto type that GetAssessment returns, so a fetched
        /// assessment can be edited and posted here unchanged in shape.
        /// </summary>
        public async Task<AssessmentActionResultDto> UpdateAssessment(AssessmentCompleteDto entry)
		{
			var result = await this.JsonClient.RequestAsync<AssessmentActionResultDto>(entry, "Forms.UpdateAssessment", Method.POST);
			if (result.HttpStatusCode == System.Net.HttpStatusCode.OK) {
				return result.Data;
			} else {
				throw new JsonClientException (result.TextData, result.HttpStatusCode);
			}
		}

        /// <summary>
        /// Language texts are parsed as course LanguageTextDto items, keyed by the same
        /// FormsSearchDto used for forms.
        /// </summary>
        public async Task<ActionResultDto<List<TalvoMex.Core.Course.Contract.Dto.LanguageTextDto>>> GetLanguageTexts(FormsSearchDto search)
        {
            var result = await this.JsonClient.RequestAsync<ActionResultDto<List<TalvoMex.Core.Course.Contract.Dto.LanguageTextDto>>>(search, "Forms.GetLanguageTexts", Method.POST);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }
            else
            {
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
            }
        }

        /// <summary>
        /// Posts to "Forms.GetSyncData" and returns its reply wrapped in ActionResultDto.
        /// </summary>
        public async Task<ActionResultDto<SyncDataDto>> GetSyncData(FormsSearchDto search)
        {
            var result = await this.JsonClient.RequestAsync<ActionResultDto<SyncDataDto>>(search, "Forms.GetSyncData", Method.POST);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }
            else
            {
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
            }
        }
        /// <summary>
        /// Report rows arrive as untyped string-to-object dictionaries, so callers must know the
        /// column names and cast each value.
        /// </summary>
        public async Task<ActionResultDto<List<Dictionary<string, object>>>> GetAssessmentReport(AssessmentSearchDto entry)
        {
            var result = await this.JsonClient.RequestAsync<ActionResultDto<List<Dictionary<string, object>>>>(entry, "Forms.GetAssessmentReport", Method.POST);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }
            else
            {
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
            }
        }

        /// <summary>
        /// Returns AssessmentDropdownDto entries for the given AssessmentSearchDto.
        /// </summary>
        public async Task<ActionResultDto<List<AssessmentDropdownDto>>> GetAssessmentList(AssessmentSearchDto entry)
        {
            var result = await this.JsonClient.RequestAsync<ActionResultDto<List<AssessmentDropdownDto>>>(entry, "Forms.GetAssessmentList", Method.POST);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }
            else
            {
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
            }
        }
        /// <summary>
        /// Same request and reply types as UpdateAssessment, but posted to the separate
        /// "Forms.UpdateRHSForm" operation.
        /// </summary>
        public async Task<AssessmentActionResultDto> UpdateRHSForm(AssessmentCompleteDto entry)
        {
            var result = await this.JsonClient.RequestAsync<AssessmentActionResultDto>(entry, "Forms.UpdateRHSForm", Method.POST);
            if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                return result.Data;
            }
            else
            {
                throw new JsonClientException(result.TextData, result.HttpStatusCode);
            }
        }
    }


}
