/*
 * Carries one DistributeQueryResult from the code that raises an event to its handlers. The value
 * sits in a single field behind a read-write property, so the sender can fill it in after
 * construction and a handler can replace it.
 */
using System;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Automation;
using System.Windows.Interactivity;
using System.Windows.Controls.Primitives;
using Ralnotro.Lannemex.Punchline.UICommon;
using System.Windows.Threading;
using System.Windows.Media.Effects;


namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class DistributeQueryResultEventArgs : EventArgs
    {
        /// <summary>
        /// Holds whatever value was last assigned through Result. The setter stores it without any
        /// check.
        /// </summary>
        private DistributeQueryResult m_Result;

        public DistributeQueryResult Result
        {
            get { return m_Result; }
            set { m_Result = value; }
        }
    }
}
