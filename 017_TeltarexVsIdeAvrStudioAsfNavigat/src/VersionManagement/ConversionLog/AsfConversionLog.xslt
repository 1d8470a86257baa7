<?xml version="1.0" encoding="utf-8"?>
<!-- Renders ConversionLog.xml (written by ConversionLogGenerator) as an HTML report. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" />

  <xsl:template match="/conversion">
    <html>
      <head>
        <title><xsl:value-of select="@conversiontitle" /></title>
      </head>
      <body>
        <h1><xsl:value-of select="@conversiontitle" /></h1>
        <h3>
          <xsl:value-of select="@subtitle1" />
          <xsl:text> </xsl:text><xsl:value-of select="revert/@versiontext" />
          <xsl:text> </xsl:text><xsl:value-of select="@subtitle2" />
          <xsl:text> </xsl:text><xsl:value-of select="update/@versiontext" />
        </h3>
        <p><xsl:value-of select="@date" /><xsl:text> </xsl:text><xsl:value-of select="@time" /></p>
        <xsl:apply-templates select="general[log]" />
        <xsl:apply-templates select="missingmodules | revert | update" />
      </body>
    </html>
  </xsl:template>

  <xsl:template match="general">
    <h2>Log</h2>
    <table border="1">
      <tr><th>Time</th><th>Message</th></tr>
      <xsl:for-each select="log">
        <tr><td><xsl:value-of select="@timestamp" /></td><td><xsl:value-of select="message" /></td></tr>
      </xsl:for-each>
    </table>
  </xsl:template>

  <xsl:template match="missingmodules">
    <h2><xsl:value-of select="@name" /></h2>
    <ul>
      <xsl:for-each select="module"><li><xsl:value-of select="@name" /></li></xsl:for-each>
    </ul>
  </xsl:template>

  <xsl:template match="revert | update">
    <h2><xsl:value-of select="@description" /><xsl:text> </xsl:text><xsl:value-of select="@versiontext" /></h2>
    <xsl:for-each select="moduleinfo">
      <h3><xsl:value-of select="@name" /></h3>
      <table border="1">
        <tr><th>Action</th><th>Result</th><th>Details</th></tr>
        <xsl:for-each select="action">
          <tr>
            <td><xsl:value-of select="@description" /></td>
            <td><xsl:value-of select="@result" /></td>
            <td><xsl:value-of select="@resulttext" /></td>
          </tr>
        </xsl:for-each>
      </table>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
