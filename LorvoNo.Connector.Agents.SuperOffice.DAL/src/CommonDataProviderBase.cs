/*
 * Defines a void callback type, named for data-provider connection errors, that is given an
 * OdbcCommandEx and an Exception.
 */
using System;

using CalbeNia.DAL.Odbc;
using CalbeNia.DAL.DataProvider;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Util;
using LorvoNo.Connector.Agents.SuperOffice.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL
{
    public delegate void DataProviderConnectionErrorDelegate(OdbcCommandEx command, Exception ex);
}
