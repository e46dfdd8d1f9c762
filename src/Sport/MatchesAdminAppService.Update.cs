/*
 * Admin write operations for one match. Each operation rejects a null request, an empty id or an
 * unknown match, hands the changes to the matches manager, then saves the entity it gets back
 * through the repository. The general update rewrites the editable fields. The result and
 * play-number updates store JSON lists that are either replaced outright or merged with the stored
 * list by each entry's first element. A response with Result set to true comes back once the save
 * call completes, and failures surface only as exceptions.
 */
using System.Threading.Tasks;
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;
using QuaviNia.XTime.Site.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNia.XTime.Helper;
using Microsoft.Extensions.Logging;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    public partial class MatchesAdminAppService
    {
        /// <summary>
        /// Overwrites the match's editable fields from the request, except the match code and start
        /// date, which are passed back unchanged from the stored entity.
        /// </summary>
        public virtual async Task<MatchesUpdateResponseDto> UpdateAsync(Guid id, MatchesUpdateRequestDto input)
        {
            if (input == null)
            {
                throw new ParameterValueErrorException("Input");
            }
            // Input is checked before id, so a null request with an empty id reports the input
            // error.
            if (id == Guid.Empty)
            {
                throw new ParameterValueErrorException("id");
            }
            Matches match = await _matchesRepository.FirstOrDefaultAsync(x => x.Id == id);
            // An id that matches no row ends here, before the manager sees anything.
            if (match == null)
            {
                throw new DataNotExistsErrorException("match");
            }
            // The manager returns the entity to save. MoreInfo is turned into JSON text here, so
            // the entity holds a serialized string rather than the request object.
            match = await _matchesManager.UpdateAsync(match, input.VenueId, match.Code, match.StartDate,
                input.HomeTeamScore, input.VisitingTeamScore, input.HomeTeamHalfScore, input.VisitingTeamHalfScore, input.HomeTeamOvertimeScore, input.VisitingTeamOvertimeScore,
                input.HomeTeamRedCard, input.VisitingTeamRedCard, input.HomeTeamYellowCard, input.VisitingTeamYellowCard, input.HomeTeamRank, input.VisitingTeamRank, input.IsWalking,
                input.InitialIndex, input.KickOff, input.HomeTeamCornerKick, input.GuestTeamCornerKick, input.Penalty, input.WinningTeam, input.Duration, input.SizesBalls,
                input.Status, input.RoundId, JsonHelper.SerializeObject(input.MoreInfo));

            //更新数据库
            match = await _matchesRepository.UpdateAsync(match);

            // The response carries no match data; success is signalled only by reaching this point
            // without an exception.
            return new MatchesUpdateResponseDto
            {
                Result = true
            };
        }

        /// <summary>
        /// 输赢
        /// </summary>
        /// <param name="id"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        /// <exception cref="ParameterValueErrorException"></exception>
        /// <exception cref="DataNotExistsErrorException"></exception>
        public virtual async Task<MatchesUpdateResponseDto> UpdateResultAsync(Guid id, MatcheResultUpdateRequestDto input)
        {
            _logger.LogInformation("--------------UpdateAsync MatcheResultUpdateRequestDto1");
            if (input == null)
            {
                throw new ParameterValueErrorException("Input");
            }
            _logger.LogInformation("--------------UpdateAsync MatcheResultUpdateRequestDto2");
            if (id == Guid.Empty)
            {
                throw new ParameterValueErrorException("id");
            }
            _logger.LogInformation("--------------UpdateAsync MatcheResultUpdateRequestDto3");
            Matches match = await _matchesRepository.FirstOrDefaultAsync(x => x.Id == id);
            if (match == null)
            {
                throw new DataNotExistsErrorException("match");
            }

            _logger.LogInformation("--------------UpdateAsync MatcheResultUpdateRequestDto4");
            // Without IsAdditional, the stored result is replaced by the request's list as a
            // whole, so any stored entry missing from the request is dropped.
            if (!input.IsAdditional)
            {
                _logger.LogInformation("--------------!input.IsAdditional");
                match = await _matchesManager.UpdateResultAsync(match, JsonHelper.SerializeObject(input.Result));
                _logger.LogInformation("--------------match:" + JsonHelper.SerializeObject(match));
            }
            else
            {
                _logger.LogInformation("--------------input.IsAdditional");
                // Stays empty when no result has been stored yet, so the merge below then keeps
                // just the request's entries.
                List<List<int>> currentResult = new();
                if (!string.IsNullOrEmpty(match.Result))
                {
                    _logger.LogInformation("--------------match.Result:" + JsonHelper.SerializeObject(match.Result));
                    currentResult = JsonHelper.Deserialize<List<List<int>>>(match.Result)!;
                }
                _logger.LogInformation("--------------currentResult:" + JsonHelper.SerializeObject(currentResult));
                List<List<int>> newResult = new();
                // Request entries go in first, so on a key clash the request's entry wins and the
                // stored one is skipped.
                newResult.AddRange(input.Result);
                _logger.LogInformation("--------------newResult1:" + JsonHelper.SerializeObject(newResult));

                // Each inner list is keyed by its first element, so every inner list needs at
                // least one value. Example: stored [[1,2],[3,0]] with request [[3,1]] gives
                // [[3,1],[1,2]]; key 3 comes from the request and key 1 is carried over from
                // storage.
                foreach (var item in currentResult)
                {
                    if (newResult.Where(x => x[0] == item[0]).Any())
                    {
                        continue;
                    }
                    newResult.Add(item);
                }
                _logger.LogInformation("--------------newResult2:" + JsonHelper.SerializeObject(newResult));
                // The merged list is serialized back to text before the manager puts it on the
                // entity; the repository call below then saves it.
                match = await _matchesManager.UpdateResultAsync(match, JsonHelper.SerializeObject(newResult));
                _logger.LogInformation("--------------UpdateResultAsync:" + JsonHelper.SerializeObject(match));
            }

            //更新数据库
            match = await _matchesRepository.UpdateAsync(match);
            _logger.LogInformation("--------------match:" + JsonHelper.SerializeObject(match));


            return new MatchesUpdateResponseDto
            {
                Result = true
            };
        }

        /// <summary>
        /// 谁先进球
        /// </summary>
        /// <param name="id"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        /// <exception cref="ParameterValueErrorException"></exception>
        /// <exception cref="DataNotExistsErrorException"></exception>
        public virtual async Task<MatchesUpdateResponseDto> UpdateAsync(Guid id, MatchePlayNoUpdateRequestDto input)
        {
            if (input == null)
            {
                throw new ParameterValueErrorException("Input");
            }
            if (id == Guid.Empty)
            {
                throw new ParameterValueErrorException("id");
            }
            Matches match = await _matchesRepository.FirstOrDefaultAsync(x => x.Id == id);
            if (match == null)
            {
                throw new DataNotExistsErrorException("match");
            }
            // Same replace-or-merge rule as the result update, applied to the play-number list,
            // whose entries can hold values of any type.
            if (!input.IsAdditional)
            {
                _logger.LogInformation("--------------!input.IsAdditional");
                match = await _matchesManager.UpdatePlayNoAsync(match, JsonHelper.SerializeObject(input.PlayNo));
                _logger.LogInformation("--------------match:" + JsonHelper.SerializeObject(match));
            }
            else
            {
                _logger.LogInformation("--------------input.IsAdditional");
                List<List<object>> currentPlayNo = new();
                if (!string.IsNullOrEmpty(match.PlayNo))
                {
                    _logger.LogInformation("--------------match.PlayNo:" + JsonHelper.SerializeObject(match.PlayNo));
                    // The stored text is read back as lists of plain objects, so keys are not tied
                    // to one type.
                    currentPlayNo = JsonHelper.Deserialize<List<List<object>>>(match.PlayNo)!;
                }
                _logger.LogInformation("--------------currentPlayNo:" + JsonHelper.SerializeObject(currentPlayNo));
                List<List<object>> newPlayNo = new();
                // Request entries come first and win on a key clash, as in the result merge.
                newPlayNo.AddRange(input.PlayNo);
                _logger.LogInformation("--------------newPlayNo1:" + JsonHelper.SerializeObject(newPlayNo));

                foreach (var item in currentPlayNo)
                {
                    // Keys are compared by their string form. A number and a string with the same
                    // text count as the same key, and two null first elements also match each
                    // other.
                    if (newPlayNo.Where(x => x[0]?.ToString() == item[0]?.ToString()).Any())
                    {
                        continue;
                    }
                    newPlayNo.Add(item);
                }
                _logger.LogInformation("--------------newPlayNo2:" + JsonHelper.SerializeObject(newPlayNo));
                match = await _matchesManager.UpdatePlayNoAsync(match, JsonHelper.SerializeObject(newPlayNo));
                _logger.LogInformation("--------------UpdatePlayNoAsync:" + JsonHelper.SerializeObject(match));
            }

            //更新数据库
            match = await _matchesRepository.UpdateAsync(match);
            _logger.LogInformation("--------------match:" + JsonHelper.SerializeObject(match));

            // As with the other updates, success is reported only by returning without an
            // exception.
            return new MatchesUpdateResponseDto
            {
                Result = true
            };
        }

    }
}
