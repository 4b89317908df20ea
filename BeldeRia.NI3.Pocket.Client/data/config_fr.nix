<?xml version="1.0" encoding="utf-8"?>
<LogicStore>
  <Categories>
    <Category>
      <ID>1</ID>
      <Name>Pocket</Name>
    </Category>
  </Categories>
  <Feeds>
    <Feed>
      <ID>1</ID>
      <IdCategory>1</IdCategory>
      <Title>Nouvelles du produit</Title>
      <Url>http://www.product-site.example/news_fr.xml</Url>
      <SiteUrl>http://www.product-site.example</SiteUrl>
    </Feed>
  </Feeds>
</LogicStore>
