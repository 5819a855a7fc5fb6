/*
 * Runs a singleton dispatcher that maps command types to listener delegates. VTriggerCommand calls
 * the listeners at once. VQueueCommand appends to the active one of two queues, which VTick later
 * processes. VTick switches the active queue before processing, so commands queued by listeners
 * during a tick wait until the next tick. An optional millisecond budget can cut processing short,
 * and any leftover commands are carried into the next queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*!  
 * \class CommandManager
 *!  
 * \brief CommandManager类
 *  
  */
public class CommandManager : Singleton<CommandManager>
{
    /// <summary>
    /// Passing this value as the budget to VTick disables the time limit.
    /// </summary>
    protected  const int  kINFINITE = 0x7fffffff;
	protected const int COMMANDMANAGER_NUM_QUEUES = 2;
    protected int m_nActiveQueue;
    protected Dictionary<CommandType, List<CommandListenerDeleagate>> m_lCommandListeners = new Dictionary<CommandType, List<CommandListenerDeleagate>>();
    protected List<BaseCommandData>[] m_lQueues = new List<BaseCommandData>[COMMANDMANAGER_NUM_QUEUES];

    public CommandManager()
	{
		m_nActiveQueue = 0;
		for (int i = 0; i < COMMANDMANAGER_NUM_QUEUES; ++i)
		{
			m_lQueues[i] = new List<BaseCommandData>();
		}
	}
	
	/// <summary>
	/// Creates the list for the type on first use. A delegate equal to one already registered is
	/// rejected with false.
	/// </summary>
	public bool VAddListener(CommandListenerDeleagate commandDelegate, CommandType type)
	{
		if(!m_lCommandListeners.ContainsKey(type))
			m_lCommandListeners.Add(type,new List<CommandListenerDeleagate>());
		IList<CommandListenerDeleagate> list = m_lCommandListeners[type];
		for (int i = 0; i < list.Count; i++)
		{
			if (commandDelegate == list[i])
				return false;
		}
		list.Add(commandDelegate);

		return true;
	}


	/// <summary>
	/// Removes only the first equal delegate. An empty list is kept, so the type still counts as
	/// registered.
	/// </summary>
	public bool VRemoveListener(CommandListenerDeleagate commandDelegate, CommandType type)
	{
		bool ret = false;

		if(!m_lCommandListeners.ContainsKey(type))
			return false;

		IList<CommandListenerDeleagate> list = m_lCommandListeners[type];
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (commandDelegate == list[i])
				{
					list.Remove(list[i]);
					ret = true;
					break;
				}
			}
		}

		return ret;
	}

	// Sometimes, you must forgo queuing and force an immediate execution.
	public bool VTriggerCommand(BaseCommandData pCommand)
	{
		bool processed = false;
		List<CommandListenerDeleagate> handlerList = null;
        // Returns false when no list exists for the type or the list is empty. Otherwise listeners
        // run synchronously, in registration order.
        if (m_lCommandListeners.TryGetValue(pCommand.VGetCommandType(), out handlerList))
        {
            if (handlerList != null && handlerList.Count > 0)
            {
                for (int i = 0; i < handlerList.Count; i++)
                {


                    CommandListenerDeleagate listener = handlerList[i];
                    if (pCommand != null)
                    {
                        listener(pCommand);
                        processed = true;
                    }
                }
            }
        }
		return processed;
	}

	// Looks for the event type in the event map, and if it's found, adds
	//  it to the processing queue.
	public bool VQueueCommand( BaseCommandData pCommand)
	{

		if (m_nActiveQueue >= 0 && m_nActiveQueue < COMMANDMANAGER_NUM_QUEUES)
		{
			if (pCommand == null)
			{
				return false;
            }


            List<CommandListenerDeleagate> handlerList = null;
            // A command is queued only if its type has a listener list, even an empty one.
            // Otherwise it is dropped and false is returned.
            if (m_lCommandListeners.TryGetValue(pCommand.VGetCommandType(), out handlerList))
            {
                m_lQueues[m_nActiveQueue].Add(pCommand);
                return true;
            }

		}




		return false;
	}

	public bool VAbortCommand(CommandType type, bool allOfType)
	{
		bool result = false;

		if (m_nActiveQueue >= 0 && m_nActiveQueue < COMMANDMANAGER_NUM_QUEUES)
		{

			IList<CommandListenerDeleagate> handlers = m_lCommandListeners.GetValueOrDefault(type);

			if (handlers != null)
			{
				List<BaseCommandData> queue = m_lQueues[m_nActiveQueue];

				for (int i = 0; i < queue.Count; i++)
				{
					if (queue[i].VGetCommandType() == type)
					{
						// Decrementing i checks the element that shifted into slot i, so
						// consecutive matches are not skipped.
						queue.RemoveAt(i);
						--i;
						result = true;

						if (!allOfType)
							break;
					}
				}
			}
		}

		return result;
	}

	// This function is called every game cycle to fire queued events that are currently 
	//  stored for processing in the event manager.
	public bool VTick(int _nMaxMillis)
	{




         int nCurMillis = MyTools.TickCount();

		// Absolute deadline. For example, now 1000 with budget 5 stops once the clock reaches
		// 1005.
		int nMaxMillis = ((_nMaxMillis == kINFINITE) ? kINFINITE : (nCurMillis + _nMaxMillis));

		int nQueueToProcess = m_nActiveQueue;
		// Switch first and clear the new active queue, so listeners can queue into it during
		// processing without extending this tick.
		m_nActiveQueue = (m_nActiveQueue + 1) % COMMANDMANAGER_NUM_QUEUES;
		if (m_lQueues[m_nActiveQueue] != null)
		{
			m_lQueues[m_nActiveQueue].Clear();
		}

		if (m_lQueues[nQueueToProcess] != null)
		{
			while (m_lQueues[nQueueToProcess].Count > 0)
			{
				BaseCommandData pCommand = m_lQueues[nQueueToProcess][0];
				m_lQueues[nQueueToProcess].RemoveAt(0);

				CommandType eventType = pCommand.VGetCommandType();

				// The indexer cannot throw here, because VQueueCommand only accepts types that
				// already have a list.
				IList<CommandListenerDeleagate> handlers = m_lCommandListeners[eventType];
				if (handlers != null)
				{
					for (int i = 0; i < handlers.Count; i++)
					{
						handlers[i](pCommand);
					}
				}
				nCurMillis = MyTools.TickCount();
				// The deadline is checked after each command, so at least one command runs even
				// with a budget of 0.
				if (_nMaxMillis != kINFINITE && nCurMillis >= nMaxMillis)
				{
					break;
				}
			}


			bool queueFlushed = (m_lQueues[nQueueToProcess].Count == 0);
			if (!queueFlushed)
			{
				// Unprocessed commands are appended after anything listeners queued during this
				// tick, so those newer commands run first next time.
				while (m_lQueues[nQueueToProcess].Count > 0)
				{
					BaseCommandData pCommand = m_lQueues[nQueueToProcess][0];
					m_lQueues[nQueueToProcess].RemoveAt(0);
					m_lQueues[m_nActiveQueue].Add(pCommand);
				}

			}
			// True only when every command in the processed queue was handled.
			return (queueFlushed);
		}


		return false;
	}
}
