/*
 * Stores scheduled alarm notifications and queries and changes them by status. It lists the items
 * pending modification, activation or deletion, and the active ones. It marks items delete-pending
 * by reminder, by address, or by address and waste type, then removes all delete-pending items in
 * bulk. RemoveAllOlderThan removes items by date, and SetActive stores a unique notification id on
 * one item.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Abfallratgeber.Models;

namespace Abfallratgeber.Interfaces.Repository
{
    public interface IAlarmNotificationRepository : IDbRepository<AlarmNotificationItem>
    {
        Task<IEnumerable<AlarmNotificationItem>> GetAllModifyPending();
        Task<IEnumerable<AlarmNotificationItem>> GetAllActivatePending();
        Task<IEnumerable<AlarmNotificationItem>> GetAllDeletePending();
        Task<IEnumerable<AlarmNotificationItem>> GetAllActive();
        Task<IEnumerable<AlarmNotificationItem>> GetAllByReminderId(string reminderId);
        Task<int> RemoveAllDeletePending();
        Task<int> RemoveAllOlderThan(DateTime date);
        Task<int> SetDeletePendingByReminderId(string reminderId);
        Task<int> SetDeletePendingByAddress(string userAddressId);
        Task<int> SetDeletePendingByAddressAndWasteType(string userAddressId, string wasteTypeId);
        Task<int> UpdateAllAsync(IEnumerable<AlarmNotificationItem> notifications);
        Task<int> SetActive(int id, int uniqueNotificationId);
    }
}
